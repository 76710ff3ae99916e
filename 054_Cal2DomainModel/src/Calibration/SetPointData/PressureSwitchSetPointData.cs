/*
 * Holds one pressure switch calibration point's measured and derived values, each a double that
 * starts as NaN and is paired with a string display form. Setting a double also sets its string
 * before storing the number. NaN gives "". Switching values use Round45 and the set-point
 * deviation uses RoundDeviation45, both at TestData.ReferenceDecimalDigits. Gaps, percentages and
 * repeatability use plain ToString. The two-argument constructor, after base setup, asks the test
 * data to validate this point and, if it is valid, has the test data calculate it at once.
 */
using System;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>压力开关的校准点数据</summary>
    [Serializable]
    public class PressureSwitchSetPointData : SetPointDataBase
    {
        #region 属性

        /// <summary>最好别定义string类型的属性</summary>
        private string _HighSwitchingValueString;
        /// <summary>最好别定义string类型的属性</summary>
        public string HighSwitchingValueString
        {
            // This string is set by the HighSwitchingValue setter. Until that setter first runs it
            // is null, not "", because the field has no initialiser.
            get { return _HighSwitchingValueString; }
            set
            {
                this.SetPropertyValue<string>(ref _HighSwitchingValueString, value, "HighSwitchingValueString");
            }
        }

        /// <summary>
        /// NaN marks the value as not yet measured. Field initialisers run before the base
        /// constructor, so the NaN defaults already hold when the two-argument constructor asks
        /// TestData to calculate this point.
        /// </summary>
        private double _HighSwitchingValue = double.NaN;
        public double HighSwitchingValue
        {
            get { return _HighSwitchingValue; }
            set
            {
                // The NaN branch does not touch TestData. Any other value dereferences TestData
                // for ReferenceDecimalDigits, so TestData has to be assigned before a real number
                // is set.
                if (double.IsNaN(value))
                {
                    this.HighSwitchingValueString = "";
                }
                else
                {
                    // The string is assigned before SetPropertyValue stores the double, so both
                    // are updated by the time the number is stored.
                    this.HighSwitchingValueString = DecimalDigitsRound.Round45(value, TestData.ReferenceDecimalDigits);
                }
                this.SetPropertyValue<double>(ref _HighSwitchingValue, value, "HighSwitchingValue");
            }
        }


        /// <summary>最好别定义string类型的属性</summary>
        private string _LowSwitchingValueString;
        /// <summary>最好别定义string类型的属性</summary>
        public string LowSwitchingValueString
        {
            // Filled only by the LowSwitchingValue setter; it is null until that setter first
            // runs.
            get { return _LowSwitchingValueString; }
            set
            {
                this.SetPropertyValue<string>(ref _LowSwitchingValueString, value, "LowSwitchingValueString");
            }
        }

        /// <summary>
        /// Follows the same NaN-or-rounded rule as HighSwitchingValue, using the same reference
        /// decimal digits.
        /// </summary>
        private double _LowSwitchingValue = double.NaN;
        public double LowSwitchingValue
        {
            get { return _LowSwitchingValue; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.LowSwitchingValueString = "";
                }
                else
                {
                    this.LowSwitchingValueString = DecimalDigitsRound.Round45(value, TestData.ReferenceDecimalDigits);
                }
                this.SetPropertyValue<double>(ref _LowSwitchingValue, value, "LowSwitchingValue");
            }
        }

        /// <summary>最好别定义string类型的属性</summary>
        private string _DifferentialGapString;
        /// <summary>最好别定义string类型的属性</summary>
        public string DifferentialGapString
        {
            get { return _DifferentialGapString; }
            set
            {
                this.SetPropertyValue<string>(ref _DifferentialGapString, value, "DifferentialGapString");
            }
        }

        private double _DifferentialGap = double.NaN;
        public double DifferentialGap
        {
            // The gap is not rounded to the reference digits. Its string uses the default
            // ToString, which formats with the current culture and full double precision.
            get { return _DifferentialGap; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.DifferentialGapString = "";
                }
                else
                {
                    this.DifferentialGapString = value.ToString();
                }
                // The string is set first and the double second, as in every setter of this class.
                this.SetPropertyValue<double>(ref _DifferentialGap, value, "DifferentialGap");
            }
        }
        /// <summary>最好别定义string类型的属性</summary>
        private string _DifferentialGapPercentString;
        /// <summary>最好别定义string类型的属性</summary>
        public string DifferentialGapPercentString
        {
            get { return _DifferentialGapPercentString; }
            set
            {
                this.SetPropertyValue<string>(ref _DifferentialGapPercentString, value, "DifferentialGapPercentString");
            }
        }

        private double _DifferentialGapPercent = double.NaN;
        public double DifferentialGapPercent
        {
            // Formatted with plain ToString like the gap, so the percentage string is not rounded
            // here.
            get { return _DifferentialGapPercent; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.DifferentialGapPercentString = "";
                }
                else
                {
                    this.DifferentialGapPercentString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _DifferentialGapPercent, value, "DifferentialGapPercent");
            }
        }


        /// <summary>最好别定义string类型的属性</summary>
        private string _HighSwitchingValueOfMinDifferentialGapString;
        /// <summary>最好别定义string类型的属性</summary>
        public string HighSwitchingValueOfMinDifferentialGapString
        {
            get { return _HighSwitchingValueOfMinDifferentialGapString; }
            set
            {
                this.SetPropertyValue<string>(ref _HighSwitchingValueOfMinDifferentialGapString, value, "HighSwitchingValueOfMinDifferentialGapString");
            }
        }
        /// <summary>
        /// Rounded to the reference digits like the switching values, unlike the gap and percentage
        /// values.
        /// </summary>
        private double _HighSwitchingValueOfMinDifferentialGap = double.NaN;
        public double HighSwitchingValueOfMinDifferentialGap
        {
            get { return _HighSwitchingValueOfMinDifferentialGap; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.HighSwitchingValueOfMinDifferentialGapString = "";
                }
                else
                {
                    this.HighSwitchingValueOfMinDifferentialGapString = DecimalDigitsRound.Round45(value, TestData.ReferenceDecimalDigits);
                }
                // A NaN value clears the string to "" without reading TestData.
                this.SetPropertyValue<double>(ref _HighSwitchingValueOfMinDifferentialGap, value, "HighSwitchingValueOfMinDifferentialGap");
            }
        }


        /// <summary>最好别定义string类型的属性</summary>
        private string _LowSwitchingValueOfMinDifferentialGapString;
        /// <summary>最好别定义string类型的属性</summary>
        public string LowSwitchingValueOfMinDifferentialGapString
        {
            get { return _LowSwitchingValueOfMinDifferentialGapString; }
            set
            {
                this.SetPropertyValue<string>(ref _LowSwitchingValueOfMinDifferentialGapString, value, "LowSwitchingValueOfMinDifferentialGapString");
            }
        }

        /// <summary>
        /// Same rule: "" for NaN, otherwise Round45 at TestData.ReferenceDecimalDigits.
        /// </summary>
        private double _LowSwitchingValueOfMinDifferentialGap = double.NaN;
        public double LowSwitchingValueOfMinDifferentialGap
        {
            get { return _LowSwitchingValueOfMinDifferentialGap; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.LowSwitchingValueOfMinDifferentialGapString = "";
                }
                else
                {
                    this.LowSwitchingValueOfMinDifferentialGapString = DecimalDigitsRound.Round45(value, TestData.ReferenceDecimalDigits);
                }
                this.SetPropertyValue<double>(ref _LowSwitchingValueOfMinDifferentialGap, value, "LowSwitchingValueOfMinDifferentialGap");
            }
        }


        /// <summary>最好别定义string类型的属性</summary>
        private string _HighSwitchingValueOfMaxDifferentialGapString;
        /// <summary>最好别定义string类型的属性</summary>
        public string HighSwitchingValueOfMaxDifferentialGapString
        {
            get { return _HighSwitchingValueOfMaxDifferentialGapString; }
            set
            {
                this.SetPropertyValue<string>(ref _HighSwitchingValueOfMaxDifferentialGapString, value, "HighSwitchingValueOfMaxDifferentialGapString");
            }
        }
        /// <summary>
        /// Like the other switching values, any non-NaN assignment needs TestData to be set first.
        /// </summary>
        private double _HighSwitchingValueOfMaxDifferentialGap = double.NaN;
        public double HighSwitchingValueOfMaxDifferentialGap
        {
            get { return _HighSwitchingValueOfMaxDifferentialGap; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.HighSwitchingValueOfMaxDifferentialGapString = "";
                }
                else
                {
                    this.HighSwitchingValueOfMaxDifferentialGapString = DecimalDigitsRound.Round45(value, TestData.ReferenceDecimalDigits);
                }

                // The string was set just above, so both forms agree by the time the double is
                // stored.
                this.SetPropertyValue<double>(ref _HighSwitchingValueOfMaxDifferentialGap, value, "HighSwitchingValueOfMaxDifferentialGap");
            }
        }


        /// <summary>最好别定义string类型的属性</summary>
        private string _LowSwitchingValueOfMaxDifferentialGapString;
        /// <summary>最好别定义string类型的属性</summary>
        public string LowSwitchingValueOfMaxDifferentialGapString
        {
            get { return _LowSwitchingValueOfMaxDifferentialGapString; }
            set
            {
                this.SetPropertyValue<string>(ref _LowSwitchingValueOfMaxDifferentialGapString, value, "LowSwitchingValueOfMaxDifferentialGapString");
            }
        }

        /// <summary>
        /// Formatted with Round45 at the reference decimal digits. Unset, it stays NaN with a null
        /// string.
        /// </summary>
        private double _LowSwitchingValueOfMaxDifferentialGap = double.NaN;
        public double LowSwitchingValueOfMaxDifferentialGap
        {
            get { return _LowSwitchingValueOfMaxDifferentialGap; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.LowSwitchingValueOfMaxDifferentialGapString = "";
                }
                else
                {
                    this.LowSwitchingValueOfMaxDifferentialGapString = DecimalDigitsRound.Round45(value, TestData.ReferenceDecimalDigits);
                }
                this.SetPropertyValue<double>(ref _LowSwitchingValueOfMaxDifferentialGap, value, "LowSwitchingValueOfMaxDifferentialGap");
            }
        }

        /// <summary>最好别定义string类型的属性</summary>
        private string _DifferentialGapMinString;
        /// <summary>最好别定义string类型的属性</summary>
        public string DifferentialGapMinString
        {
            get { return _DifferentialGapMinString; }
            set
            {
                this.SetPropertyValue<string>(ref _DifferentialGapMinString, value, "DifferentialGapMinString");
            }
        }
        /// <summary>
        /// Uses plain ToString, so this string carries no reference-digit rounding.
        /// </summary>
        private double _DifferentialGapMin = double.NaN;
        public double DifferentialGapMin
        {
            get { return _DifferentialGapMin; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.DifferentialGapMinString = "";
                }
                else
                {
                    this.DifferentialGapMinString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _DifferentialGapMin, value, "DifferentialGapMin");
            }
        }
        /// <summary>最好别定义string类型的属性</summary>
        private string _DifferentialGapPercentMinString;
        /// <summary>最好别定义string类型的属性</summary>
        public string DifferentialGapPercentMinString
        {
            get { return _DifferentialGapPercentMinString; }
            set
            {
                this.SetPropertyValue<string>(ref _DifferentialGapPercentMinString, value, "DifferentialGapPercentMinString");
            }
        }
        /// <summary>
        /// The percentage minimum is also shown through plain ToString.
        /// </summary>
        private double _DifferentialGapPercentMin = double.NaN;
        public double DifferentialGapPercentMin
        {
            get { return _DifferentialGapPercentMin; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.DifferentialGapPercentMinString = "";
                }
                else
                {
                    this.DifferentialGapPercentMinString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _DifferentialGapPercentMin, value, "DifferentialGapPercentMin");
            }
        }

        /// <summary>最好别定义string类型的属性</summary>
        private string _DifferentialGapMaxString;
        /// <summary>最好别定义string类型的属性</summary>
        public string DifferentialGapMaxString
        {
            get { return _DifferentialGapMaxString; }
            set
            {
                this.SetPropertyValue<string>(ref _DifferentialGapMaxString, value, "DifferentialGapMaxString");
            }
        }
        /// <summary>
        /// Formatted the same way as DifferentialGapMin: "" for NaN, otherwise ToString.
        /// </summary>
        private double _DifferentialGapMax = double.NaN;
        public double DifferentialGapMax
        {
            get { return _DifferentialGapMax; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.DifferentialGapMaxString = "";
                }
                else
                {
                    this.DifferentialGapMaxString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _DifferentialGapMax, value, "DifferentialGapMax");
            }
        }
        /// <summary>最好别定义string类型的属性</summary>
        private string _DifferentialGapPercentMaxString;
        /// <summary>最好别定义string类型的属性</summary>
        public string DifferentialGapPercentMaxString
        {
            get { return _DifferentialGapPercentMaxString; }
            set
            {
                this.SetPropertyValue<string>(ref _DifferentialGapPercentMaxString, value, "DifferentialGapPercentMaxString");
            }
        }
        /// <summary>
        /// The string is unrounded, like the other percentage values.
        /// </summary>
        private double _DifferentialGapPercentMax = double.NaN;
        public double DifferentialGapPercentMax
        {
            get { return _DifferentialGapPercentMax; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.DifferentialGapPercentMaxString = "";
                }
                else
                {
                    this.DifferentialGapPercentMaxString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _DifferentialGapPercentMax, value, "DifferentialGapPercentMax");
            }
        }

        /// <summary>最好别定义string类型的属性</summary>
        private string _SetPointDeviationString;
        /// <summary>最好别定义string类型的属性</summary>
        public string SetPointDeviationString
        {
            get { return _SetPointDeviationString; }
            set
            {
                this.SetPropertyValue<string>(ref _SetPointDeviationString, value, "SetPointDeviationString");
            }
        }

        /// <summary>
        /// Uses RoundDeviation45 rather than Round45, which is the only setter here with that
        /// helper, at TestData.ReferenceDecimalDigits.
        /// </summary>
        private double _SetPointDeviation = double.NaN;
        public double SetPointDeviation
        {
            get { return _SetPointDeviation; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.SetPointDeviationString = "";
                }
                else
                {
                    // Reads TestData for any non-NaN deviation.
                    this.SetPointDeviationString = DecimalDigitsRound.RoundDeviation45(value, TestData.ReferenceDecimalDigits);
                }
                this.SetPropertyValue<double>(ref _SetPointDeviation, value, "SetPointDeviation");
            }
        }

        /// <summary>最好别定义string类型的属性</summary>
        private string _SetPointDeviationPercentString;
        /// <summary>最好别定义string类型的属性</summary>
        public string SetPointDeviationPercentString
        {
            get { return _SetPointDeviationPercentString; }
            set
            {
                this.SetPropertyValue<string>(ref _SetPointDeviationPercentString, value, "SetPointDeviationPercentString");
            }
        }

        /// <summary>
        /// The percentage deviation is not rounded; its string is plain ToString.
        /// </summary>
        private double _SetPointDeviationPercent = double.NaN;
        public double SetPointDeviationPercent
        {
            get { return _SetPointDeviationPercent; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.SetPointDeviationPercentString = "";
                }
                else
                {
                    this.SetPointDeviationPercentString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _SetPointDeviationPercent, value, "SetPointDeviationPercent");
            }
        }


        /// <summary>最好别定义string类型的属性</summary>
        private string _RepeatabilityErrorString;
        /// <summary>最好别定义string类型的属性</summary>
        public string RepeatabilityErrorString
        {
            get { return _RepeatabilityErrorString; }
            set
            {
                this.SetPropertyValue<string>(ref _RepeatabilityErrorString, value, "RepeatabilityErrorString");
            }
        }

        /// <summary>
        /// Repeatability is formatted with ToString, not rounded to the reference digits.
        /// </summary>
        private double _RepeatabilityError = double.NaN;
        public double RepeatabilityError
        {
            get { return _RepeatabilityError; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.RepeatabilityErrorString = "";
                }
                else
                {
                    this.RepeatabilityErrorString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _RepeatabilityError, value, "RepeatabilityError");
            }
        }

        /// <summary>最好别定义string类型的属性</summary>
        private string _RepeatabilityErrorPercentString;
        /// <summary>最好别定义string类型的属性</summary>
        public string RepeatabilityErrorPercentString
        {
            get { return _RepeatabilityErrorPercentString; }
            set
            {
                this.SetPropertyValue<string>(ref _RepeatabilityErrorPercentString, value, "RepeatabilityErrorPercentString");
            }
        }

        /// <summary>
        /// Shown through plain ToString, with "" when the value is NaN.
        /// </summary>
        private double _RepeatabilityErrorPercent = double.NaN;
        public double RepeatabilityErrorPercent
        {
            get { return _RepeatabilityErrorPercent; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.RepeatabilityErrorPercentString = "";
                }
                else
                {
                    this.RepeatabilityErrorPercentString = value.ToString();
                }
                this.SetPropertyValue<double>(ref _RepeatabilityErrorPercent, value, "RepeatabilityErrorPercent");
            }
        }

        #endregion

        #region 有参构造

        /// <summary>
        /// Leaves every value NaN and every string null. No test data or calibration point is set
        /// and nothing is calculated.
        /// </summary>
        public PressureSwitchSetPointData()
        { }

        /// <summary>
        /// The base constructor receives the test data and point first, so TestData is available to
        /// the checks below.
        /// </summary>
        public PressureSwitchSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // CalibrationPoint is set before ValidSingleSetPoint and CalculateSingleSetPoint run,
            // so both calls see it.
            this.CalibrationPoint = calPoint;

            //copy误差计算结果至校准点
            if (this.TestData.ValidSingleSetPoint(this))
            {
                // This runs only when ValidSingleSetPoint returns true; otherwise every value
                // stays NaN. Any values the test data assigns here also fill their string forms
                // through the setters above.
                this.TestData.CalculateSingleSetPoint(this);
            }

        }
        #endregion 
    }
}
