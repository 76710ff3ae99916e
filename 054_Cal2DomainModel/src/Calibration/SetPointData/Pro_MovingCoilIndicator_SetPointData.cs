/*
 * Evaluates a moving-coil indicator calibration point from its list of single-cycle readings.
 * Calculate first runs ValidData, which rejects the point when any ascending or descending
 * reference EMF value is NaN. Only then does it calculate each cycle and derive the point's worst
 * ascending, descending and overall reference EMF errors. Pass or fail starts from the reading
 * tolerance in the Pro_JJG186_1997_TestData, and the optional repeatability and hysteresis checks
 * can only turn a pass into a fail. Every numeric result has a companion string rounded to the
 * reference decimal digits, which is empty when the value is NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.MetrologyBase;
namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_MovingCoilIndicator_SetPointData : Pro_SetPointData_Base
    {
        #region Constructors
        public Pro_MovingCoilIndicator_SetPointData()
        {
        }
        public Pro_MovingCoilIndicator_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            TestData = testData;
            SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<Pro_SingleCyclePointData_Base>();
        }
        #endregion
        #region AscRefEMFAverage
        /// <summary>
        /// Mean ascending reference EMF over all cycles, set only by the hysteresis check in
        /// Calculate.
        /// </summary>
        private double _AscRefEMFAverage;
        public double AscRefEMFAverage
        {
            get { return _AscRefEMFAverage; }
            set
            {
                // NaN shows as an empty string; any other value is rounded to
                // TestData.ReferenceDecimalDigits, and the string is set before the number is
                // stored.
                if (Double.IsNaN(value))
                    AscRefEMFAverageStr = "";
                else
                    AscRefEMFAverageStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefEMFAverage, value, () => this.AscRefEMFAverage);
            }
        }
        private string _AscRefEMFAverageStr;
        public string AscRefEMFAverageStr
        {
            get { return _AscRefEMFAverageStr; }
            set
            {
                SetPropertyValue(ref _AscRefEMFAverageStr, value, () => this.AscRefEMFAverageStr);
            }
        }
        #endregion
        #region DescRefEMFAverage
        /// <summary>
        /// Mean descending reference EMF over all cycles, set only by the hysteresis check in
        /// Calculate.
        /// </summary>
        private double _DescRefEMFAverage;
        public double DescRefEMFAverage
        {
            get { return _DescRefEMFAverage; }
            set
            {
                if (Double.IsNaN(value))
                    DescRefEMFAverageStr = "";
                else
                    DescRefEMFAverageStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefEMFAverage, value, () => this.DescRefEMFAverage);
            } 
        }
        private string _DescRefEMFAverageStr;
        public string DescRefEMFAverageStr
        {
            get { return _DescRefEMFAverageStr; }
            set
            {
                SetPropertyValue(ref _DescRefEMFAverageStr, value, () => this.DescRefEMFAverageStr);
            }
        }
        #endregion
        #region AscMaxRefEMFError
        /// <summary>
        /// Largest ascending error among the cycles, as returned by GetAbsMaxValue over each
        /// cycle's AscRefEMFError.
        /// </summary>
        private double _AscMaxRefEMFError;
        public double AscMaxRefEMFError
        {
            get { return _AscMaxRefEMFError; }
            set
            {
                if (Double.IsNaN(value))
                    AscMaxRefEMFErrorStr = "";
                else
                    AscMaxRefEMFErrorStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscMaxRefEMFError, value, () => this.AscMaxRefEMFError);
            }
        }
        private string _AscMaxRefEMFErrorStr;
        public string AscMaxRefEMFErrorStr
        {
            get { return _AscMaxRefEMFErrorStr; }
            set
            {
                SetPropertyValue(ref _AscMaxRefEMFErrorStr, value, () => this.AscMaxRefEMFErrorStr);
            }
        }
        #endregion
        #region DescMaxRefEMFError
        /// <summary>
        /// Largest descending error among the cycles, as returned by GetAbsMaxValue over each
        /// cycle's DescRefEMFError.
        /// </summary>
        private double _DescMaxRefEMFError;
        public double DescMaxRefEMFError
        {
            get { return _DescMaxRefEMFError; }
            set
            {
                if (Double.IsNaN(value))
                    DescMaxRefEMFErrorStr = "";
                else
                    DescMaxRefEMFErrorStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescMaxRefEMFError, value, () => this.DescMaxRefEMFError);
            }
        }
        private string _DescMaxRefEMFErrorStr;
        public string DescMaxRefEMFErrorStr
        {
            get { return _DescMaxRefEMFErrorStr; }
            set
            {
                SetPropertyValue(ref _DescMaxRefEMFErrorStr, value, () => this.DescMaxRefEMFErrorStr);
            }
        }
        #endregion
        #region MaxRefEMFError
        /// <summary>
        /// Whichever of the ascending and descending maxima has the larger magnitude, with its sign
        /// kept. This is the value that Calculate compares with ToleranceOfReading.
        /// </summary>
        private double _MaxRefEMFError;
        public double MaxRefEMFError
        {
            get { return _MaxRefEMFError; }
            set
            {
                if (Double.IsNaN(value))
                    MaxRefEMFErrorStr = "";
                else
                    MaxRefEMFErrorStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxRefEMFError, value, () => this.MaxRefEMFError);
            }
        }
        private string _MaxRefEMFErrorStr;
        public string MaxRefEMFErrorStr
        {
            get { return _MaxRefEMFErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxRefEMFErrorStr, value, () => this.MaxRefEMFErrorStr);
            }
        }
        #endregion

        #region HysteresisError
        /// <summary>
        /// Starts as NaN rather than 0, so a point never checked for hysteresis does not read as
        /// zero hysteresis. The initializer bypasses the setter, so HysteresisErrorStr stays null
        /// until Calculate assigns a value.
        /// </summary>
        private double _HysteresisError = double.NaN;
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            { 
                if (double.IsNaN(value))
                    HysteresisErrorStr = string.Empty;
                else
                    HysteresisErrorStr = value.Round(TestData.ReferenceDecimalDigits); 
                SetPropertyValue(ref _HysteresisError, value, () => this.HysteresisError);
            }
        }
        private string _HysteresisErrorStr;
        public string HysteresisErrorStr
        {
            get { return _HysteresisErrorStr; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorStr, value, () => this.HysteresisErrorStr);
            }
        }
        #endregion
        #region 升降变差

        /// <summary>
        /// Spread, maximum minus minimum, of the ascending reference EMF values across cycles. It
        /// is filled only when repeatability is checked.
        /// </summary>
        private double _AscEMFRepeatedValue;
        /// <summary>
        /// 升变差
        /// </summary>
        public double AscEMFRepeatedValue
        {
            get { return _AscEMFRepeatedValue; }
            set
            {
                if (Double.IsNaN(value))
                    AscEMFRepeatedValueStr = "";
                else
                    AscEMFRepeatedValueStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscEMFRepeatedValue, value, () => this.AscEMFRepeatedValue);
            }
        }
        private string _AscEMFRepeatedValueStr;
        public string AscEMFRepeatedValueStr
        {
            get { return _AscEMFRepeatedValueStr; }
            set
            {
                SetPropertyValue(ref _AscEMFRepeatedValueStr, value, () => this.AscEMFRepeatedValueStr);
            }
        }
        /// <summary>
        /// Spread of the descending reference EMF values across cycles, filled only when
        /// repeatability is checked.
        /// </summary>
        private double _DescEMFRepeatedValue;
        /// <summary>
        /// 降变差
        /// </summary>
        public double DescEMFRepeatedValue
        {
            get { return _DescEMFRepeatedValue; }
            set
            {
                if (Double.IsNaN(value))
                    DescEMFRepeatedValueStr = "";
                else
                    DescEMFRepeatedValueStr = value.Round(TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescEMFRepeatedValue, value, () => this.DescEMFRepeatedValue);
            }
        }
        private string _DescEMFRepeatedValueStr;
        public string DescEMFRepeatedValueStr
        {
            get { return _DescEMFRepeatedValueStr; }
            set
            {
                SetPropertyValue(ref _DescEMFRepeatedValueStr, value, () => this.DescEMFRepeatedValueStr);
            }
        }
        #endregion
        /// <summary>
        /// pro电压直读
        /// </summary>
        /// <returns></returns>
        public override Boolean Calculate()
        {
            // Invalid data skips every calculation and leaves all results and Passed as they were.
            // The return value only reports validity.
            var _b = ValidData();
            if (_b)
            {
                // Each cycle must compute its own errors before the point-level maxima read them.
                // Every entry must be a Pro_MovingCoilIndicator_SingleCyclePointData because of
                // the cast in this loop.
                foreach (Pro_MovingCoilIndicator_SingleCyclePointData _Pro_MovingCoilIndicator_SingleCyclePointData in SetPointDataList)
	            {
		            _Pro_MovingCoilIndicator_SingleCyclePointData.Calculate();
	            }
                AscMaxRefEMFError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(this.SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFError).ToList());
                DescMaxRefEMFError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(this.SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFError).ToList());
                // Ties go to the descending value. Example: ascending -0.3 and descending 0.2 give
                // -0.3, since 0.3 > 0.2.
                MaxRefEMFError = Math.Abs(AscMaxRefEMFError) > Math.Abs(DescMaxRefEMFError) ? AscMaxRefEMFError : DescMaxRefEMFError;
                // Only the magnitude is compared and the boundary is inclusive, so -0.3 passes a
                // tolerance of 0.3.
                Passed = Math.Abs(MaxRefEMFError) <= ((Pro_JJG186_1997_TestData)TestData).ToleranceOfReading;
                // Repeatability and hysteresis are optional and are evaluated after the reading
                // check. Each of them can clear Passed but never set it back to true.
                if (((Pro_JJG186_1997_TestData)TestData).IsCheckRepeatabilityError)
			    {
                    var AscEMFRepeatedValueMax = SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValue).Max();
                    var AscEMFRepeatedValueMin = SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValue).Min();
                    // Range of the ascending EMF readings, rounded to the reference digits.
                    // Example: 10.02, 10.05 and 10.03 give 10.05 - 10.02 = 0.03.
                    AscEMFRepeatedValue = DecimalDigitsRound.RoundDouble(AscEMFRepeatedValueMax - AscEMFRepeatedValueMin, TestData.ReferenceDecimalDigits);
                    var DescEMFRepeatedValueMax = SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValue).Max();
                    var DescEMFRepeatedValueMin = SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValue).Min();
                    DescEMFRepeatedValue = DecimalDigitsRound.RoundDouble(DescEMFRepeatedValueMax - DescEMFRepeatedValueMin, TestData.ReferenceDecimalDigits);
                    // Both directions must be within ToleranceOfRepeat (inclusive) for the point
                    // to keep its reading result; otherwise Passed becomes false.
                    Passed = AscEMFRepeatedValue <= ((Pro_JJG186_1997_TestData)TestData).ToleranceOfRepeat && DescEMFRepeatedValue <= ((Pro_JJG186_1997_TestData)TestData).ToleranceOfRepeat ? Passed : false;
			    }
                if (((Pro_JJG186_1997_TestData)TestData).IsCheckHysteresisError)
                {
                    // Hysteresis uses averages over all cycles, not per-cycle differences.
                    AscRefEMFAverage = SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValue).Average();
                    DescRefEMFAverage = SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValue).Average();
                    // Example: averages 10.04 and 10.01 give |10.04 - 10.01| = 0.03 after
                    // rounding, which is compared inclusively with ToleranceOfHysteresis.
                    HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(AscRefEMFAverage - DescRefEMFAverage), TestData.ReferenceDecimalDigits);
                    Passed = HysteresisError <= ((Pro_JJG186_1997_TestData)TestData).ToleranceOfHysteresis ? Passed : false;
                }
            }
            return _b;
        }
        /// <summary>
        /// 核查数据
        /// </summary>
        /// <returns></returns>
        public override Boolean ValidData()
        {
            // Both directions of every cycle are gathered, so one missing reading in any cycle
            // makes the whole point invalid. An empty cycle list counts as valid, and the result
            // is also stored in IsValidData.
            var _NumberCollection = new List<Double>();
            foreach (Pro_MovingCoilIndicator_SingleCyclePointData _Pro_MovingCoilIndicator_SingleCyclePointData in SetPointDataList)
            {
                _NumberCollection.Add(_Pro_MovingCoilIndicator_SingleCyclePointData.AscRefEMFValue);
                _NumberCollection.Add(_Pro_MovingCoilIndicator_SingleCyclePointData.DescRefEMFValue);
            }
            IsValidData = !_NumberCollection.ContainNaN();
            return IsValidData.Value;
        }
    }
}
