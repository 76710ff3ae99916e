/*
 * Combines the round-trip cycles at one set point of a pressure regulator calibration into a final
 * verdict. Calculate first validates every cycle, then zeroes the errors of cycles flagged invalid
 * and lets the others compute their own. From the test data it derives the reading, hysteresis and
 * tapping tolerances. It then takes the largest errors across cycles, the ascending, descending
 * and combined averages, and the UUT readings at the largest error. Finally it sets three pass
 * flags and Passed. ClearTestData clears both this result and every cycle.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PressureRegulatorSetPointFinalResult : SetPointFinalResult
    {
        #region constructors
        /// <summary>
        /// The test data is kept for Calculate, which reads the UUT info, profile, digits and
        /// tolerance from it. The cycle list starts empty, so ValidData and Calculate return false
        /// until cycles are added.
        /// </summary>
        public PressureRegulatorSetPointFinalResult(TestDataBase testdata)
            : base()
        {
            this.TestData = testdata;
            SetPointDataList = new ObservableCollection<RoundTripPressureRegulatorSetPointData>();
        }
        #endregion

        #region properties
        private ObservableCollection<RoundTripPressureRegulatorSetPointData> _SetPointDataList;
        public ObservableCollection<RoundTripPressureRegulatorSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set
            {
                SetPropertyValue(ref _SetPointDataList, value, () => SetPointDataList);
            }
        }

        public RoundTripPressureRegulatorSetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        public RoundTripPressureRegulatorSetPointData CycleData2
        {
            get { return GetSetPointData(1); }
        }

        public RoundTripPressureRegulatorSetPointData CycleData3
        {
            get { return GetSetPointData(2); }
        }

        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, () => ToleranceOfReading); }
        }

        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, () => ToleranceOfReadingString); }
        }

        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value, () => ToleranceOfHysteresisError); }
        }

        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value, () => ToleranceOfHysteresisErrorString); }
        }

        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue(ref _ToleranceOfTappedChanges, value, () => ToleranceOfTappedChanges); }
        }

        public string ToleranceOfTappedChangesString
        {
            get { return _ToleranceOfTappedChangesString; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesString, value, () => ToleranceOfTappedChangesString); }
        }

        /// <summary>
        /// True only when the reading, hysteresis and tapping flags set near the end of Calculate
        /// are all true; after a successful Calculate it matches Passed.
        /// </summary>
        public override bool IsPass
        {
            get
            {
                if (IsReadingErrorPass && IsHysteresisErrorPass && IsTappedErrorPass)
                    return true;
                else
                    return false;
            }
        }
        #endregion

        public override bool Calculate()
        {
            // Both are nulled first, so a run that fails validation leaves Passed as unknown
            // instead of a stale verdict; ValidData then sets IsValidData again.
            Passed = IsValidData = null;
            if (!ValidData())
                return false;

            foreach (RoundTripPressureRegulatorSetPointData spData in SetPointDataList)
            {
                // A cycle flagged invalid stays in the list. Its errors become 0 and its strings
                // empty, so it adds 0 to the largest-error searches below instead of being
                // skipped.
                if (spData.IsInvalidData)
                {
                    spData.HysteresisError = spData.ReadingError = spData.TappedChanges = 0;
                    spData.HysteresisErrorString = spData.ReadingErrorString = spData.TappedChangesString = "";
                    continue;
                }

                spData.Calculate();
            }
            // TestData must be a JJF1328_2011_InnerDevice_TestData whose UUTInfo is a
            // PressureRegulatorInfo and whose Profile is a PressureCalibrationProfile. Otherwise
            // these as casts yield null and the later member accesses throw
            // NullReferenceException.
            JJF1328_2011_InnerDevice_TestData testData = TestData as JJF1328_2011_InnerDevice_TestData;
            PressureRegulatorInfo uut = testData.UUTInfo as PressureRegulatorInfo;

            // The tolerance comes from the first cycle only. The hysteresis tolerance is its
            // absolute value, and the tapping tolerance is half of that, rounded to 8 decimals: a
            // reading tolerance of 0.25 gives 0.25 and 0.125. Only the reading tolerance string
            // gets the ± prefix.
            ToleranceOfReading = testData.GetSingleSetPointTolerance(CycleData1);
            ToleranceOfReadingString = "±" + Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfReading, testData.UUTDataDigits);
            ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
            ToleranceOfHysteresisErrorString = Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfHysteresisError, testData.UUTDataDigits);
            ToleranceOfTappedChanges = Math.Round(ToleranceOfHysteresisError / 2, 8);
            ToleranceOfTappedChangesString = Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfTappedChanges, testData.UUTDataDigits);
            // GetAbsMaxValue runs over each cycle's ReadingError. The pass check below takes the
            // absolute value of the result, so its sign does not change the verdict.
            MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.ReadingError).ToList());
            MaxReadingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxReadingError, uut.Resolution, uut.EstimatedAccuracy);
            // Adding SetPoint back to each cycle's ascending error turns it into a reading, which
            // is then averaged over all cycles. Set point 10 with errors 0.02, 0.04 and 0.06 gives
            // 10.04.
            double ascAverageValue = SetPointDataList.Average(pData => pData.AscReadingError + SetPoint);
            AscAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(ascAverageValue, uut.Resolution, uut.EstimatedAccuracy);
            AscAverageValueString = DecimalDigitsRound.RoundDataByResolution(AscAverageValue, uut.Resolution, uut.EstimatedAccuracy);
            double descAverageValue = SetPointDataList.Average(pData => pData.DescReadingError + SetPoint);
            DescAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(descAverageValue, uut.Resolution, uut.EstimatedAccuracy);
            DescAverageValueString = DecimalDigitsRound.RoundDataByResolution(DescAverageValue, uut.Resolution, uut.EstimatedAccuracy);
            // The midpoint uses the unrounded averages, while the difference below uses the
            // rounded ones. Ascending 10.04 and descending 10.02 give 10.03 and 0.02.
            this.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDoubleDataByResolution((ascAverageValue + descAverageValue) / 2, uut.Resolution, uut.EstimatedAccuracy);
            this.AverageValueOfAscDescAverageString = DecimalDigitsRound.RoundDataByResolution(AverageValueOfAscDescAverage, uut.Resolution, uut.EstimatedAccuracy);
            this.AscDescAverageDiffValue = Math.Abs(AscAverageValue - DescAverageValue);
            this.AscDescAverageDiffValueString = DecimalDigitsRound.RoundDataByResolution(AscDescAverageDiffValue, uut.Resolution, uut.EstimatedAccuracy);
            // Picks the cycle with the largest absolute reading error; on a tie the earlier cycle
            // wins because the sort is stable. ValidData has ensured the list is not empty.
            RoundTripPressureRegulatorSetPointData maxPRData = SetPointDataList.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
            // Ranks the four readings of that cycle (ascending and descending, each untapped and
            // tapped) by absolute error. OrderByDescending is stable, so ties keep the order
            // listed here.
            var errList = new[] { new { UUTValue = maxPRData.AscNotTappedValue, Error = maxPRData.AscNotTappedReadingError, IsAsc = true, IsTapped = false }, new { UUTValue = maxPRData.AscTappedValue, Error = maxPRData.AscTappedReadingError, IsAsc = true, IsTapped = true }, new { UUTValue = maxPRData.DescNotTappedValue, Error = maxPRData.DescNotTappedReadingError, IsAsc = false, IsTapped = false }, new { UUTValue = maxPRData.DescTappedValue, Error = maxPRData.DescTappedReadingError, IsAsc = false, IsTapped = true } }.OrderByDescending(t => Math.Abs(t.Error));
            PressureCalibrationProfile profile = testData.Profile as PressureCalibrationProfile;
            // With tapping and the withdraw method, each direction takes its own largest-error
            // reading and the overall value takes the largest of all four; otherwise only tapped
            // readings are used. Take errors 0.05, 0.03, -0.02 and -0.04 for ascending untapped,
            // ascending tapped, descending untapped and descending tapped. The first branch picks
            // ascending untapped, descending tapped and ascending untapped. The second picks
            // ascending tapped, descending tapped and descending tapped.
            if (profile.IsTapping && testData.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.WithdrawReadingChanges)
            {
                AscUUTValueAtMaxError = errList.First(t => t.IsAsc).UUTValue;
                DescUUTValueAtMaxError = errList.First(t => !t.IsAsc).UUTValue;
                UUTValueAtMaxError = errList.First().UUTValue;
            }
            else
            {
                AscUUTValueAtMaxError = maxPRData.AscTappedValue;
                DescUUTValueAtMaxError = maxPRData.DescTappedValue;
                UUTValueAtMaxError = errList.First(t => t.IsTapped).UUTValue;
            }
            AscUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(AscUUTValueAtMaxError, uut.Resolution, uut.EstimatedAccuracy);
            DescUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(DescUUTValueAtMaxError, uut.Resolution, uut.EstimatedAccuracy);
            UUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(UUTValueAtMaxError, uut.Resolution, uut.EstimatedAccuracy);
            // Hysteresis and tapping maxima come from the per-cycle values, where cycles flagged
            // invalid hold 0.
            MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.HysteresisError).ToList());
            MaxHysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(MaxHysteresisError, uut.Resolution, uut.EstimatedAccuracy);
            MaxTappingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.TappedChanges).ToList());
            MaxTappingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxTappingError, uut.Resolution, uut.EstimatedAccuracy);
            // Each check is inclusive, so an error exactly equal to its tolerance passes. Passed
            // is set only after all three flags, because IsPass reads them.
            IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            IsTappedErrorPass = Math.Abs(MaxTappingError) <= ToleranceOfTappedChanges;
            Passed = IsPass;
            return true;
        }

        /// <summary>
        /// Clears this result's values before each cycle's readings. ClearResultData also nulls
        /// Passed and IsValidData, so the cleared result shows no verdict.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (RoundTripPressureRegulatorSetPointData spData in SetPointDataList)
            {
                spData.ClearTestData();
            }
        }

        public override void ClearResultData()
        {
            // Base values are cleared first; the verdict fields are then set to null rather than
            // false, so they read as not evaluated.
            base.ClearResultData();
            Passed = IsValidData = null;
        }

        /// <summary>
        /// Stops at the first invalid cycle; an empty list counts as invalid, as Calculate needs at
        /// least one cycle.
        /// </summary>
        public override bool ValidData()
        {
            bool valid = SetPointDataList.Count > 0;
            foreach (RoundTripPressureRegulatorSetPointData spData in SetPointDataList)
            {
                if (!spData.ValidData())
                {
                    valid = false;
                    break;
                }
            }
            // The outcome is stored so callers can see that the last check failed. In that case
            // Calculate returns false without touching any other value.
            IsValidData = valid;
            return IsValidData.Value;
        }

        #region All fields
        /// <summary>
        /// Backing fields for the tolerances; in this class only Calculate writes them.
        /// </summary>
        private double _ToleranceOfReading, _ToleranceOfHysteresisError, _ToleranceOfTappedChanges;
        private string _ToleranceOfReadingString, _ToleranceOfHysteresisErrorString, _ToleranceOfTappedChangesString;
        #endregion


        public RoundTripPressureRegulatorSetPointData this[int cycleIndex]
        {
            get { return GetSetPointData(cycleIndex); }
        }

        /// <summary>
        /// Returns null for a null list or an index at or past the count; a negative index reaches
        /// the collection indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public RoundTripPressureRegulatorSetPointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;
            return SetPointDataList[cycleIndex];
        }
    }
}
