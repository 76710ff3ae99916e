/*
 * Holds one channel of a circuit detector at a set point, with one entry per measurement cycle.
 * InitilizeProfile builds the cycle list from the profile's Cycles count. AssignmentData parses
 * each cycle's ascending and descending strings into numbers. ValidData checks every cycle before
 * calling Calculate. Calculate averages the cycles' readings and reference values, adds the
 * channel's CorrectionValue to get UUTRealValue, and subtracts the reference to get ReadingError.
 * It then sets Passed by comparing that error with ToleranceOfReading from the test data, cast to
 * Pro_JJF1171_2007_TestData.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Util;
    using System.Xml.Serialization;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.TestData.ProcessNew;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    /// <summary>
    /// 路检器针对每路校准的数据。
    /// </summary>
    [Serializable]
    public class Pro_CircuitDetector_ChannelData : Pro_SetPointData_Base
    {
        private int _SetPointNumber;
        /// <summary>
        /// The correction defaults to zero, so without a profile correction UUTRealValue equals the
        /// averaged reading. The real value and the error start as NaN until Calculate runs, and
        /// their strings start null because field initializers bypass the setters.
        /// </summary>
        private double _CorrectionValue = 0;
        private double _UUTRealValue = double.NaN;
        private double _ReadingError = double.NaN;
        private string _CorrectionValueString;
        private string _UUTRealValueString;
        private string _ReadingErrorString;

        /// <summary>
        /// This constructor does not create SetPointDataList; InitilizeProfile supplies one, and
        /// AssignmentData returns early while it is null.
        /// </summary>
        public Pro_CircuitDetector_ChannelData(TestDataBase testData)
        {
            TestData = testData;
        }

        public Pro_CircuitDetector_ChannelData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            TestData = testData;
            this.SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
        }

        /// <summary>
        /// 设定点循环次数。
        /// </summary>
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue(ref _SetPointNumber, value); }
        }
        /// <summary>
        /// 修正值(DF - TD)/2或(DF - AV)/2
        /// </summary>
        public double CorrectionValue
        {
            get { return _CorrectionValue; }
            set
            {
                // The setters in this class round to TestData.UUTDecimalDigits, so TestData must
                // be assigned first, as both constructors do.
                SetPropertyValue(ref _CorrectionValue, value);
                if (double.IsNaN(value))
                    CorrectionValueString = "";
                else
                    CorrectionValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 修正值的字符串。
        /// </summary>
        public string CorrectionValueString
        {
            get { return _CorrectionValueString; }
            set
            {
                SetPropertyValue(ref _CorrectionValueString, value);
            }
        }

        /// <summary>
        /// 被检路指示的真实值([TP] = [UV] + [CV])
        /// </summary>
        public double UUTRealValue
        {
            get { return _UUTRealValue; }
            set
            {
                SetPropertyValue(ref _UUTRealValue, value);
                if (double.IsNaN(value))
                {
                    UUTRealValueString = "";
                }
                else
                {
                    UUTRealValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                }
            }
        }

        /// <summary>
        /// 被检路指示的真实值字符串。
        /// </summary>
        public string UUTRealValueString
        {
            get { return _UUTRealValueString; }
            set
            {
                SetPropertyValue(ref _UUTRealValueString, value);
            }
        }

        /// <summary>
        /// 显示误差Er=[TP] - [DF]
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                SetPropertyValue(ref _ReadingError, value);
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                    ReadingErrorString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }
        /// <summary>
        /// 显示误差字符串。
        /// </summary>
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set
            {
                SetPropertyValue(ref _ReadingErrorString, value);
            }
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Without a circuit detector profile the method returns and leaves the existing cycle
            // list untouched.
            if (TestData.Profile == null || !(TestData.Profile is Pro_CircuitDetectorCalibrationProfile))
                return;

            Pro_CircuitDetectorCalibrationProfile profile = TestData.Profile as Pro_CircuitDetectorCalibrationProfile;
            // Cycles are built in a separate collection and assigned in one step, replacing any
            // earlier list; with Cycles 3 the entries get CycleIndex 0, 1, 2 and SequenceNumber 1,
            // 2, 3.
            ObservableCollection<Pro_SingleCyclePointData_Base> tempSetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
            for (int i = 0; i < profile.Cycles; i++)
            {
                Pro_CircuitDetector_SingleCyclePointData singleCyclePointData =
                    new Pro_CircuitDetector_SingleCyclePointData(this.TestData,
                    this.CalibrationPoint);
                singleCyclePointData.CycleIndex = i;
                singleCyclePointData.SequenceNumber = i + 1;
                if (isInitilizeRefValue)
                {
                    // Both directions' reference values start at the set point, but only when the
                    // caller asks for reference initialisation.
                    singleCyclePointData.AscRefValue = singleCyclePointData.DescRefValue = SetPoint;
                }
                tempSetPointDataList.Add(singleCyclePointData);
            }
            SetPointDataList = tempSetPointDataList;
            if (isInitilizeRefValue)
            {
                // The channel average is seeded with the set point as well, under the same flag.
                UUTAverageValue = SetPoint;
            }
        }

        public override void AssignmentData()
        {
            if (SetPointDataList == null)
                return;
            double tempValue = double.NaN;
            foreach (Pro_SingleCyclePointData_Base singleCyclePointData in SetPointDataList)
            {
                // double.TryParse uses the current culture; empty or unparsable text becomes NaN
                // instead of keeping an older number.
                if (double.TryParse(singleCyclePointData.AscUUTValueStr, out tempValue))
                    singleCyclePointData.AscUUTValue = tempValue;
                else
                    singleCyclePointData.AscUUTValue = double.NaN;
                if (double.TryParse(singleCyclePointData.DescUUTValueStr, out tempValue))
                    singleCyclePointData.DescUUTValue = tempValue;
                else
                    singleCyclePointData.DescUUTValue = double.NaN;
            }
        }

        public override bool Calculate()
        {
            // Passed is cleared first, so it stays null if a later step throws.
            this.Passed = null;
            // Each entry is cast to Pro_CircuitDetector_SingleCyclePointData, the type
            // InitilizeProfile creates. A NaN in any cycle makes the average NaN, which the branch
            // below turns into an empty string.
            UUTAverageValue = SetPointDataList.Select(t => (t as Pro_CircuitDetector_SingleCyclePointData).UUTAverageValue).Average();
            if (double.IsNaN(UUTAverageValue))
                UUTAverageValueStr = "";
            else
                UUTAverageValueStr = DecimalDigitsRound.Round(UUTAverageValue,this.TestData.UUTDecimalDigits);
          
            UUTRefValue = SetPointDataList.Select(t => (t as Pro_CircuitDetector_SingleCyclePointData).RefAverageValue).Average();

            // Example: an average of 99.8, a correction of 0.3 and a reference of 100.0 give
            // UUTRealValue 100.1 and a ReadingError of about 0.1.
            UUTRealValue = UUTAverageValue + CorrectionValue;
            ReadingError = UUTRealValue - UUTRefValue;

            // The tolerance is taken as an absolute value, so its sign does not matter; a NaN
            // error compares false and sets Passed to false.
            this.Passed = Math.Abs(ReadingError) <= Math.Abs((TestData as Pro_JJF1171_2007_TestData).ToleranceOfReading);

            // Always true once reached; pass or fail is carried only by Passed.
            return true;
        }

        public override bool ValidData()
        {
            // Every cycle is validated without stopping at the first invalid one, and Calculate
            // runs only when all of them are valid.
            IsValidData = true;
            foreach (Pro_SingleCyclePointData_Base singleCyclePointData in SetPointDataList)
            {
                if (!singleCyclePointData.ValidData())
                    IsValidData = false;
            }
            if (IsValidData.Value)
                return Calculate();
            else
                return IsValidData.Value;
        }
    }
}
