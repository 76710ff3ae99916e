/*
 * Turns the per-cycle readings of a digital barometer at one set point into averaged results and
 * pass/fail verdicts. Each cycle is a RoundTripDigitalBarometerSetPointData in SetPointDataList.
 * Calculate first clears old results and checks the inputs through ValidData. It then lets every
 * cycle compute its own errors and averages the ascending values, and also the descending ones for
 * round-trip hysteresis runs. Finally it applies the altitude correction and checks the reading,
 * hysteresis and stability tolerances. LatestCycleAverageReadingError is supplied from outside and
 * only ClearTestData resets it. Each numeric result has a paired string rounded to the UUT's
 * decimal digits.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Windows;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class DigitalBarometerSetPointFinalResult : SetPointFinalResult
    {
        /// <summary>
        /// Marked NonSerialized, so it is left out of serialized copies and reads false after
        /// deserialization; it reflects only the live measurement state.
        /// </summary>
        [NonSerialized]
        private bool _IsCalibrating = false;
        /// <summary>
        /// 此值是否處於量測中
        /// </summary>
        public bool IsCalibrating
        {
            get { return _IsCalibrating; }
            set { this.SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating); }
        }

        /// <summary>
        /// Also NonSerialized, so this completion flag is display state for the running cycle and
        /// stroke and is not stored with saved results.
        /// </summary>
        [NonSerialized]
        private bool _IsCompletedCalibrationInCurrentCycleAndCurrentStroke;
        /// <summary>
        /// 表示此此Cycle、此Stroke（ascending or descending),此 Idle（IdleStable or IdleError)，是否Calibation Completed. 
        /// 這是做為顯示簽核狀態資訊圖示用（若 Idle,則允收度以Significant digit為單位）
        /// </summary>
        public bool IsCompletedCalibrationInCurrentCycleAndCurrentStroke
        {
            get { return _IsCompletedCalibrationInCurrentCycleAndCurrentStroke; }
            set { this.SetPropertyValue(ref _IsCompletedCalibrationInCurrentCycleAndCurrentStroke, value, () => IsCompletedCalibrationInCurrentCycleAndCurrentStroke); }
        }

        /// <summary>
        /// Set by Calculate to "±" followed by the reading tolerance, padded to the UUT's decimal
        /// digits; ClearResultData sets it back to empty.
        /// </summary>
        private string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { this.SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        /// <summary>
        /// One entry per measurement cycle, in cycle order, so index 0 is cycle 1. Calculate
        /// averages over all entries with Enumerable.Average, which throws on an empty sequence, so
        /// at least one cycle must be present.
        /// </summary>
        private ObservableCollection<RoundTripDigitalBarometerSetPointData> _SetPointDataList;
        public ObservableCollection<RoundTripDigitalBarometerSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { this.SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// Calculate does not compute this value; it is supplied from outside. It starts as NaN,
        /// meaning not measured, and is reset only by ClearTestData. ValidData rejects a NaN here
        /// when IsCheckStability is set.
        /// </summary>
        private double _LatestCycleAverageReadingError = double.NaN;
        /// <summary>
        /// 取最後一次Cycle+升壓降壓平均後，各設定點的 AverageReadingError 和值後，再取平均
        /// </summary>
        public double LatestCycleAverageReadingError
        {
            get { return _LatestCycleAverageReadingError; }
            set { this.SetPropertyValue(ref _LatestCycleAverageReadingError, value, "LatestCycleAverageReadingError"); }
        }

        private string _LatestCycleAverageReadingErrorString;
        public string LatestCycleAverageReadingErrorString
        {
            get { return _LatestCycleAverageReadingErrorString; }
            set { this.SetPropertyValue(ref _LatestCycleAverageReadingErrorString, value, "LatestCycleAverageReadingErrorString"); }
        }

        /// <summary>
        /// NaN until Calculate runs. In round-trip hysteresis runs each cycle contributes the mean
        /// of its ascending and descending reference; otherwise each cycle contributes only its
        /// ascending reference.
        /// </summary>
        private double _AverageRefValue = double.NaN;
        /// <summary>
        /// 所有Cycle的 AscAndDesc 和值後，再取平均
        /// </summary>
        public double AverageRefValue
        {
            get { return _AverageRefValue; }
            set { this.SetPropertyValue(ref _AverageRefValue, value, "AverageRefValue"); }
        }

        private string _AverageRefValueString;
        public string AverageRefValueString
        {
            get { return _AverageRefValueString; }
            set { this.SetPropertyValue(ref _AverageRefValueString, value, "AverageRefValueString"); }
        }

        private double _AscAverageReadingError = double.NaN;
        /// <summary>
        /// 升壓段的 AscReadingError 平均值
        /// </summary>
        public double AscAverageReadingError
        {
            get { return _AscAverageReadingError; }
            set { this.SetPropertyValue(ref _AscAverageReadingError, value, "AscAverageReadingError"); }
        }

        private string _AscAverageReadingErrorString;
        public string AscAverageReadingErrorString
        {
            get { return _AscAverageReadingErrorString; }
            set { this.SetPropertyValue(ref _AscAverageReadingErrorString, value, "AscAverageReadingErrorString"); }
        }

        private double _DescAverageReadingError = double.NaN;
        /// <summary>
        /// 降壓段的 DescReadingError 平均值
        /// </summary>
        public double DescAverageReadingError
        {
            get { return _DescAverageReadingError; }
            set { this.SetPropertyValue(ref _DescAverageReadingError, value, "DescAverageReadingError"); }
        }

        private string _DescAverageReadingErrorString;
        public string DescAverageReadingErrorString
        {
            get { return _DescAverageReadingErrorString; }
            set { this.SetPropertyValue(ref _DescAverageReadingErrorString, value, "DescAverageReadingErrorString"); }
        }

        private double _AverageReadingError = double.NaN;
        /// <summary>
        /// 升壓降壓平均後各設定點的誤差，通稱最大壓差
        /// </summary>
        public double AverageReadingError
        {
            get { return _AverageReadingError; }
            set { this.SetPropertyValue(ref _AverageReadingError, value, "AverageReadingError"); }
        }

        private string _AverageReadingErrorString;
        public string AverageReadingErrorString
        {
            get { return _AverageReadingErrorString; }
            set { this.SetPropertyValue(ref _AverageReadingErrorString, value, "AverageReadingErrorString"); }
        }

        /// <summary>
        /// Calculate sets this to a rounded 0 when the profile disables altitude correction.
        /// Otherwise the profile derives it from AverageRefValue and the unit of the UUT range. It
        /// is added to each reading error average.
        /// </summary>
        private double _AltitudeCorrection = double.NaN;
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { this.SetPropertyValue(ref _AltitudeCorrection, value, "AltitudeCorrection"); }
        }

        private string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { this.SetPropertyValue(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString"); }
        }

        /// <summary>
        /// Signed maximum of the corrected ascending and descending averages, not the larger
        /// magnitude: −0.3 and 0.1 give 0.1.
        /// </summary>
        private double _MaxofAcsDescAverageReadingError = double.NaN;
        public double MaxofAcsDescAverageReadingError
        {
            get { return _MaxofAcsDescAverageReadingError; }
            set { this.SetPropertyValue(ref _MaxofAcsDescAverageReadingError, value, "MaxofAcsDescAverageReadingError"); }
        }

        private string _MaxofAcsDescAverageReadingErrorString;
        public string MaxofAcsDescAverageReadingErrorString
        {
            get { return _MaxofAcsDescAverageReadingErrorString; }
            set { this.SetPropertyValue(ref _MaxofAcsDescAverageReadingErrorString, value, "MaxofAcsDescAverageReadingErrorString"); }
        }

        private double _AverageReadingErrorMod = double.NaN;
        /// <summary>
        /// RoundTrip 升壓降壓平均後個設定點的誤差來計算 modification，通稱最大壓差
        /// </summary>
        public double AverageReadingErrorMod
        {
            get { return _AverageReadingErrorMod; }
            set { this.SetPropertyValue(ref _AverageReadingErrorMod, value, "AverageReadingErrorMod"); }
        }

        private string _AverageReadingErrorModString;
        public string AverageReadingErrorModString
        {
            get { return _AverageReadingErrorModString; }
            set { this.SetPropertyValue(ref _AverageReadingErrorModString, value, "AverageReadingErrorModString"); }
        }

        /// <summary>
        /// CycleData1 to CycleData10 expose fixed zero-based slots 0 to 9 for binding; a slot past
        /// the last recorded cycle returns null instead of throwing.
        /// </summary>
        public RoundTripDigitalBarometerSetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData2
        {
            get { return GetSetPointData(1); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData3
        {
            get { return GetSetPointData(2); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData4
        {
            get { return GetSetPointData(3); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData5
        {
            get { return GetSetPointData(4); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData6
        {
            get { return GetSetPointData(5); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData7
        {
            get { return GetSetPointData(6); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData8
        {
            get { return GetSetPointData(7); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData9
        {
            get { return GetSetPointData(8); }
        }

        public RoundTripDigitalBarometerSetPointData CycleData10
        {
            get { return GetSetPointData(9); }
        }

        /// <summary>
        /// Stores the test data whose profile, tolerances and decimal digits Calculate reads. The
        /// cycle list starts empty and must be filled before Calculate is called.
        /// </summary>
        public DigitalBarometerSetPointFinalResult(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<RoundTripDigitalBarometerSetPointData>();
        }

        /// <summary>
        /// Returns false only when ValidData fails, and the results then stay cleared. True means
        /// the figures were computed; the verdict itself is in Passed. Assumes TestData is a
        /// JJG1084_2013_TestData whose UUTInfo is a PressureGaugeInfo and whose Profile is a
        /// PressureCalibrationProfile; with any other type the as casts yield null and the first
        /// member access throws.
        /// </summary>
        public override bool Calculate()
        {
            // Clearing before validation means no stale result from an earlier run survives a
            // failed check.
            ClearResultData();
            if (!ValidData())
            {
                return false;
            }
            JJG1084_2013_TestData testData = TestData as JJG1084_2013_TestData;
            PressureGaugeInfo uutInfo = TestData.UUTInfo as PressureGaugeInfo;
            PressureCalibrationProfile profile = testData.Profile as PressureCalibrationProfile;
            ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(testData.ToleranceOfReading, testData.UUTDecimalDigits);
            // Each cycle must compute its own reading errors before the averages below read
            // AscReadingError and DescReadingError.
            foreach (RoundTripDigitalBarometerSetPointData pData in SetPointDataList)
            {
                pData.Calculate();
            }
            // Kept unrounded, so the combined ascending/descending average below is rounded only
            // once.
            double ascAverageUUTValue = SetPointDataList.Average(pData => pData.AscUUTValue);
            AscAverageValue = DecimalDigitsRound.RoundDouble(ascAverageUUTValue, TestData.UUTDecimalDigits);
            AscAverageValueString = DecimalDigitsRound.Round(AscAverageValue, TestData.UUTDecimalDigits);
            // Descending data counts only in round-trip runs where the hysteresis item is
            // calibrated; otherwise every result uses the ascending stroke alone.
            if (testData.IsRoundTrip && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                double descAverageUUTValue = SetPointDataList.Average(pData => pData.DescUUTValue);
                DescAverageValue = DecimalDigitsRound.RoundDouble(descAverageUUTValue, TestData.UUTDecimalDigits);
                DescAverageValueString = DecimalDigitsRound.Round(DescAverageValue, TestData.UUTDecimalDigits);
                // Example with one decimal digit: an ascending mean of 1013.2 and a descending
                // mean of 1013.4 give 1013.3.
                AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble((ascAverageUUTValue + descAverageUUTValue) / 2, TestData.UUTDecimalDigits);
                AverageRefValue = DecimalDigitsRound.RoundDouble(SetPointDataList.Average(pData => (pData.AscRefValue + pData.DescRefValue) / 2), TestData.UUTDecimalDigits);
            }
            else
            {
                AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble(ascAverageUUTValue, TestData.UUTDecimalDigits);
                AverageRefValue = DecimalDigitsRound.RoundDouble(SetPointDataList.Average(pData => pData.AscRefValue), TestData.UUTDecimalDigits);
            }
            AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(AverageValueOfAscDescAverage, TestData.UUTDecimalDigits);
            AverageRefValueString = DecimalDigitsRound.Round(AverageRefValue, TestData.UUTDecimalDigits);
            if (!profile.IsEnableAltitudeCorrection)
            {
                AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, TestData.UUTDecimalDigits);
            }
            else
            {
                // The correction is computed from the already rounded reference average, so
                // AverageRefValue must be set first.
                AltitudeCorrection = DecimalDigitsRound.RoundDouble(profile.CalAltitudeDiffCorrectionValue(AverageRefValue, (TestData.UUTInfo as PressureGaugeInfo).Range.Unit.Name), TestData.UUTDecimalDigits);
            }
            AltitudeCorrectionString = DecimalDigitsRound.Round(AltitudeCorrection, TestData.UUTDecimalDigits);

            // The average is rounded first and the correction is added afterwards, so the sum
            // itself is not rounded again.
            AscAverageReadingError = DecimalDigitsRound.RoundDouble(SetPointDataList.Average(pData => pData.AscReadingError), TestData.UUTDecimalDigits) + AltitudeCorrection;
            AscAverageReadingErrorString = DecimalDigitsRound.Round(AscAverageReadingError, TestData.UUTDecimalDigits);
            if (testData.IsRoundTrip && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                DescAverageReadingError = DecimalDigitsRound.RoundDouble(SetPointDataList.Average(pData => pData.DescReadingError), TestData.UUTDecimalDigits) + AltitudeCorrection;
                DescAverageReadingErrorString = DecimalDigitsRound.Round(DescAverageReadingError, TestData.UUTDecimalDigits);

                // Error of the combined UUT mean against the reference mean, for example 1013.3 −
                // 1013.1 + (−0.1) = 0.1.
                double maxReadingErrorModification = AverageValueOfAscDescAverage - AverageRefValue + AltitudeCorrection;
                AverageReadingError = DecimalDigitsRound.RoundDouble(maxReadingErrorModification, TestData.UUTDecimalDigits);
                MaxofAcsDescAverageReadingError = DecimalDigitsRound.RoundDouble(Math.Max(AscAverageReadingError, DescAverageReadingError), TestData.UUTDecimalDigits);
            }
            else
            {
                AverageReadingError = DecimalDigitsRound.RoundDouble(AscAverageReadingError, TestData.UUTDecimalDigits);
                MaxofAcsDescAverageReadingError = DecimalDigitsRound.RoundDouble(AscAverageReadingError, TestData.UUTDecimalDigits);
            }
            AverageReadingErrorString = DecimalDigitsRound.Round(AverageReadingError, TestData.UUTDecimalDigits);
            MaxofAcsDescAverageReadingErrorString = DecimalDigitsRound.Round(MaxofAcsDescAverageReadingError, TestData.UUTDecimalDigits);

            // The modification is the error with its sign flipped, so 0.1 becomes −0.1.
            AverageReadingErrorMod = DecimalDigitsRound.RoundDouble(-AverageReadingError, TestData.UUTDecimalDigits);
            AverageReadingErrorModString = DecimalDigitsRound.Round(AverageReadingErrorMod, TestData.UUTDecimalDigits);

            MaxReadingError = AverageReadingError;
            // Percentage of the full range span: 0.2 over a range of 800 to 1100 gives 0.2 / 300 ×
            // 100 ≈ 0.067. A zero span gives an infinite or NaN value rather than an exception.
            MaxReadingErrorPercent = MaxReadingError / Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 100;
            MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(MaxReadingError, TestData.UUTDecimalDigits, "");
            // The tolerance bounds the magnitude, so −0.3 passes a tolerance of 0.3.
            IsReadingErrorPass = Math.Abs(MaxReadingError) <= testData.ToleranceOfReading;

            // Hysteresis is judged whenever this test item is not NotCalibration, whatever
            // IsRoundTrip says, and both passes are then needed for Passed.
            if (testData.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                Passed = IsReadingErrorPass;
            }
            else
            {
                // Unrounded means are used here, and the altitude correction cancels in the
                // difference: ascending −0.10 and descending 0.05 give 0.15.
                double avgAscReadingErrorPlusAltitudeCorrection = SetPointDataList.Average(pData => pData.AscReadingError) + AltitudeCorrection;
                double avgDescReadingErrorPlusAltitudeCorrection = SetPointDataList.Average(pData => pData.DescReadingError) + AltitudeCorrection;
                MaxHysteresisError = Math.Abs(avgAscReadingErrorPlusAltitudeCorrection - avgDescReadingErrorPlusAltitudeCorrection);
                MaxHysteresisErrorString = DecimalDigitsRound.Round(MaxHysteresisError, TestData.UUTDecimalDigits);
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= testData.ToleranceOfHysteresisError;
                Passed = IsReadingErrorPass && IsHysteresisErrorPass;
            }

            // Stability can only turn Passed to false; a passing stability check leaves the
            // earlier verdict unchanged.
            if (testData.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Uses the same rule as above for whether the descending stroke counts.
                double avgAscDescAverage = (testData.IsRoundTrip && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    ? SetPointDataList.Average(pData => (pData.AscReadingError + pData.DescReadingError) / 2)
                    : SetPointDataList.Average(pData => pData.AscReadingError);
                double maxStabilityError = DecimalDigitsRound.RoundDouble(avgAscDescAverage, TestData.UUTDecimalDigits);
                // Stability is the gap between the latest-cycle error and the rounded mean of each
                // cycle's asc/desc average (ascending only when descending values are not used).
                // For example, a latest value of 0.12 and a mean of 0.10
                // gives 0.02. It relies on ValidData having rejected a NaN
                // LatestCycleAverageReadingError when stability is checked.
                MaxStabilityError = Math.Abs(LatestCycleAverageReadingError - maxStabilityError);
                MaxStabilityErrorString = DecimalDigitsRound.Round(MaxStabilityError, TestData.UUTDecimalDigits);
                // Equality with the tolerance counts as a pass.
                IsStabilityErrorPass = testData.ToleranceOfStability >= MaxStabilityError;
                if (!IsStabilityErrorPass)
                {
                    Passed = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the results, then each cycle's own test data, then the externally supplied
        /// latest-cycle error, which ClearResultData does not reset.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (RoundTripDigitalBarometerSetPointData pData in SetPointDataList)
            {
                pData.ClearTestData();
            }
            LatestCycleAverageReadingError = double.NaN;
            LatestCycleAverageReadingErrorString = "";
        }

        /// <summary>
        /// After the base reset, sets this class's results to NaN and empty text. Passed and
        /// IsValidData become null, meaning not yet decided. Raw cycle data and
        /// LatestCycleAverageReadingError are left intact.
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();

            Passed = IsValidData = default(bool?);
            ToleranceOfReadingString = string.Empty;
            MaxStabilityError = double.NaN;
            MaxStabilityErrorString = string.Empty;
            AverageRefValue = double.NaN;
            AverageRefValueString = string.Empty;
            AltitudeCorrection = double.NaN;
            AltitudeCorrectionString = string.Empty;
            AscAverageReadingError = double.NaN;
            AscAverageReadingErrorString = string.Empty;
            DescAverageReadingError = double.NaN;
            DescAverageReadingErrorString = string.Empty;
            AverageReadingError = double.NaN;
            AverageReadingErrorString = string.Empty;
            MaxofAcsDescAverageReadingError = double.NaN;
            MaxofAcsDescAverageReadingErrorString = string.Empty;
            AverageReadingErrorMod = double.NaN;
            AverageReadingErrorModString = string.Empty;
        }

        /// <summary>
        /// Collects the ascending reference and UUT values of every cycle. It adds the descending
        /// values only when IsCheckHysteresisError is set and the latest-cycle error only when
        /// IsCheckStability is set. It then stores the negation of
        /// PressureDataCalculator.ContainNaN over these values in IsValidData and returns it.
        /// </summary>
        public override bool ValidData()
        {
            List<double> values = new List<double>();
            foreach (RoundTripDigitalBarometerSetPointData setPointData in SetPointDataList)
            {
                values.Add(setPointData.AscRefValue);
                values.Add(setPointData.AscUUTValue);
                if ((TestData as JJG1084_2013_TestData).IsCheckHysteresisError)
                {
                    values.Add(setPointData.DescRefValue);
                    values.Add(setPointData.DescUUTValue);
                }
            }
            if ((TestData as JJG1084_2013_TestData).IsCheckStability)
            {
                values.Add(LatestCycleAverageReadingError);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(values);
            return (bool)IsValidData;
        }

        /// <summary>
        /// Checks only the externally supplied latest-cycle error, independent of the cycle data.
        /// </summary>
        public bool ValidStabilityData()
        {
            return !double.IsNaN(LatestCycleAverageReadingError);
        }

        public RoundTripDigitalBarometerSetPointData this[int cycleIndex]
        {
            get { return GetSetPointData(cycleIndex); }
        }

        /// <summary>
        /// Returns null when the list is null or the index is at or beyond Count. A negative index
        /// is not guarded, and the collection indexer throws ArgumentOutOfRangeException for it.
        /// </summary>
        public RoundTripDigitalBarometerSetPointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count) return null;
            return SetPointDataList[cycleIndex];
        }
    }
}
