/*
 * Holds the low and high switching values measured over a pressure switch's control range and
 * keeps each value's display string in step with it. It also judges those values against
 * percentage tolerances. The constructor hands the new object to its test data, which checks it
 * and may calculate it straight away. Calculate needs UUTPressureRange and both switching strings.
 * It converts the two readings to percentages of the UUT span, sets Passed and writes the percent
 * range as text. ValidData reports whether either switching value is still NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Utils.TestData;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.SetPointData
    
{
    [Serializable()]
    public class PressureSwitchRangeData : SetPointDataBase
    {
        private string _SetPointRangeString;
        /// <summary>
        /// NaN marks a switching value not yet entered. In that state the matching string is empty
        /// or unset, which Calculate treats as a missing value.
        /// </summary>
        private double _LowSwitchingOfMinSetPointValue = double.NaN;
        private string _LowSwitchingOfMinSetPointValueString;
        private double _HighSwitchingOfMaxSetPointValue = double.NaN;
        private string _HighSwitchingOfMaxSetPointValueString;
        /// <summary>
        /// Calculate uses both the span and the range type of the unit under test. The setter
        /// assigns the field directly rather than through SetPropertyValue, unlike the string
        /// properties.
        /// </summary>
        private Cal2.MetrologyBase.PressureRange _UUTPressureRange;
        private string _RealPressureControlRange;
        /// <summary>
        /// Both limits are in percent of the UUT span and are compared with the converted switching
        /// values in Calculate. Like UUTPressureRange, they are assigned directly with no
        /// SetPropertyValue call.
        /// </summary>
        private double _ToleranceOfPressureControlRangeLower;
        private double _ToleranceOfPressureControlRangeUpper;

        public PressureSwitchRangeData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        { 
            // Lets the test data decide whether this point already holds enough to compute. If it
            // does, the computation runs during construction.
            if (TestData.ValidSingleSetPoint(this))
            {
                TestData.CalculateSingleSetPoint(this);
            }
        }

        public string SetPointRangeString
        {
            get
            {
                return _SetPointRangeString;
            }
            set
            {
                SetPropertyValue<string>(ref _SetPointRangeString, value, "SetPointRangeString");
            }
        }

        public double LowSwitchingOfMinSetPointValue
        {
            get
            {
                return _LowSwitchingOfMinSetPointValue;
            }
            set
            {
                // The display string is written before the number, using ReferenceDecimalDigits
                // fixed decimals: with 3 digits, 12.5 becomes 12.500. NaN clears the string to
                // empty, which Calculate reads as no value.
                if (double.IsNaN(value))
                    LowSwitchingOfMinSetPointValueString = string.Empty;
                else
                    LowSwitchingOfMinSetPointValueString = value.ToString(string.Format("F{0}", TestData.ReferenceDecimalDigits));

                SetPropertyValue<double>(ref _LowSwitchingOfMinSetPointValue, value, "LowSwitchingOfMinSetPointValue");
            }
        }

        public string LowSwitchingOfMinSetPointValueString
        {
            get
            {
                return _LowSwitchingOfMinSetPointValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _LowSwitchingOfMinSetPointValueString, value, "LowSwitchingOfMinSetPointValueString");
            }
        }

        public double HighSwitchingOfMaxSetPointValue
        {
            get
            {
                return _HighSwitchingOfMaxSetPointValue;
            }
            set
            {
                // Same rule as the low value: the string is written first, empty for NaN,
                // otherwise fixed-point with ReferenceDecimalDigits decimals.
                if (double.IsNaN(value))
                    HighSwitchingOfMaxSetPointValueString = string.Empty;
                else
                    HighSwitchingOfMaxSetPointValueString = value.ToString(string.Format("F{0}",TestData.ReferenceDecimalDigits));

                SetPropertyValue<double>(ref _HighSwitchingOfMaxSetPointValue, value, "HighSwitchingOfMaxSetPointValue");
            }
        }

        public string HighSwitchingOfMaxSetPointValueString
        {
            get
            {
                return _HighSwitchingOfMaxSetPointValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _HighSwitchingOfMaxSetPointValueString, value, "HighSwitchingOfMaxSetPointValueString");
            }
        }

        public Cal2.MetrologyBase.PressureRange UUTPressureRange
        {
            get
            {
                return _UUTPressureRange;
            }
            set
            { 
                _UUTPressureRange = value;
            }
        }

        public string RealPressureControlRange
        {
            get
            {
                return _RealPressureControlRange;
            }
            set
            {
                SetPropertyValue<string>(ref _RealPressureControlRange, value, "RealPressureControlRange");
            }
        }

        public double ToleranceOfPressureControlRangeLower
        {
            get
            {
                return _ToleranceOfPressureControlRangeLower;
            }
            set
            {
                _ToleranceOfPressureControlRangeLower = value;
            }
        }
        
        public double ToleranceOfPressureControlRangeUpper
        {
            get
            {
                return _ToleranceOfPressureControlRangeUpper;
            }
            set
            {
                _ToleranceOfPressureControlRangeUpper = value;
            }
        }

        public override bool Calculate()
        {   
            // The strings, not the numbers, gate the calculation. A value set to NaN through its
            // property blocks it, because that setter emptied its string.
            if (UUTPressureRange != null 
                && !string.IsNullOrEmpty(HighSwitchingOfMaxSetPointValueString) 
                && !string.IsNullOrEmpty(LowSwitchingOfMinSetPointValueString))
            {
                // The span carries a sign: negative for a negative-pressure range and positive for
                // all others. For example, a span from 0 to 100 that is not Negative gives 100,
                // so a reading of 20 becomes 20 percent. A zero-width span gives infinities or
                // NaN.
                double Range = (UUTPressureRange.RangeType == PressureRangeType.Negative ? -1 : 1)
                    * Math.Abs(UUTPressureRange.Up.P - UUTPressureRange.Down.P);

                //控制点1设定压力值（最小值）
                double tempLowSwitchingOfMinSetPointValue = LowSwitchingOfMinSetPointValue / Range * 100;

                //控制点2设定压力值（最大值）
                double tempHighSwitchingOfMaxSetPointValue = HighSwitchingOfMaxSetPointValue / Range * 100;
                //实际压力控制范围
                if (UUTPressureRange.RangeType == Cal2.MetrologyBase.PressureRangeType.Both)
                {
                    // For a Both range the converted readings must lie inside the tolerance
                    // window. With span 100, readings 20 and 80 against limits 10 and 90 pass,
                    // because 20 >= 10 and 80 <= 90.
                    if (tempLowSwitchingOfMinSetPointValue >= ToleranceOfPressureControlRangeLower
                        && tempHighSwitchingOfMaxSetPointValue <= ToleranceOfPressureControlRangeUpper)
                        Passed = true;
                    else
                        Passed = false;
                }
                else
                {
                    // For other ranges the readings must span at least the whole window. Readings
                    // 20 and 80 against limits 25 and 75 pass, because 20 <= 25 and 80 >= 75. A
                    // Negative range's negative span flips the sign of both percentages.
                    if (tempLowSwitchingOfMinSetPointValue <= ToleranceOfPressureControlRangeLower
                        && tempHighSwitchingOfMaxSetPointValue >= ToleranceOfPressureControlRangeUpper)
                        Passed = true;
                    else
                        Passed = false;
                }
                // Records the converted range as two two-decimal percentages joined by a tilde,
                // such as 20.00~80.00, whether the range passed or not.
                RealPressureControlRange = string.Format("{0}~{1}",
                    tempLowSwitchingOfMinSetPointValue.ToString("F2"),
                    tempHighSwitchingOfMaxSetPointValue.ToString("F2"));
                return true;
            }
            else
            {
                // Clears any previous range text and returns false to show that no result was
                // produced. Passed keeps whatever value it held before.
                RealPressureControlRange = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Sets IsValidData to true when either switching value is NaN and false when both hold
        /// numbers. List.Contains finds NaN because double.Equals treats NaN as equal to itself,
        /// unlike the == operator.
        /// </summary>
        public override bool ValidData() 
        {
            var temp = new List<double>();
            temp.Add(HighSwitchingOfMaxSetPointValue);
            temp.Add(LowSwitchingOfMinSetPointValue);

            IsValidData = temp.Contains(double.NaN);

            return IsValidData.Value;
        }
    }
}
