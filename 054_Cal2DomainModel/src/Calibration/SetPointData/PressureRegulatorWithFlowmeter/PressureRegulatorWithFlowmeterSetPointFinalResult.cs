/*
 * Combines the round-trip cycles recorded at one set point of a pressure regulator with flowmeter
 * into a final result: tolerances, maximum errors, ascending and descending averages, readings at
 * the maximum error, and pass flags. Calculate first runs ValidData, then lets each cycle compute
 * its own errors. It then branches on the concrete test data type, pressure gauge or flowmeter, to
 * pick the resolution and estimated accuracy used for rounding. The constructor creates
 * SetPointDataList empty, so a caller must fill it before Calculate can succeed. IsPass combines
 * the three pass flags that Calculate sets, and ClearResultData and ClearTestData reset the
 * results.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter
{
    [Serializable]
    public class PressureRegulatorWithFlowmeterSetPointFinalResult : SetPointFinalResult
    {
        /// <summary>
        /// Keeps the test data for the type checks in Calculate and starts with no cycles; with an
        /// empty list ValidData returns false and Calculate stops early.
        /// </summary>
        public PressureRegulatorWithFlowmeterSetPointFinalResult(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData>();
        }

        #region 测试参考数据

        /// <summary>
        /// Holds one entry per measurement cycle, in cycle order; an entry's position is the index
        /// used by the indexer, GetSetPointData and the CycleData properties.
        /// </summary>
        private ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData> _SetPointDataList;

        /// <summary>
        /// 总检定点循环数据集合
        /// </summary>
        public ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// 单个参考点第一次循环回程数据
        /// </summary>
        public RoundTripPressureRegulatorWithFlowmeterSetPointData CycleData1
        {
            // Returns null rather than throwing when the list is empty; Calculate passes this
            // first cycle to GetSetPointTolerance.
            get { return GetSetPointData(0); }
        }

        /// <summary>
        /// 单个参考点第二次循环回程数据
        /// </summary>
        public RoundTripPressureRegulatorWithFlowmeterSetPointData CycleData2
        {
            // Null when the list holds fewer than two cycles.
            get { return GetSetPointData(1); }
        }

        /// <summary>
        /// 单个参考点第三次循环回程数据
        /// </summary>
        public RoundTripPressureRegulatorWithFlowmeterSetPointData CycleData3
        {
            // Null when the list holds fewer than three cycles.
            get { return GetSetPointData(2); }
        }

        #endregion

        #region 测试结果数据定义

        private double _ToleranceOfReading;

        /// <summary>
        /// 读数误差公差
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }

        /// <summary>
        /// Calculate fills this with a leading ± and pads it to UUTDataDigits decimals; the
        /// hysteresis and tapped-change strings get no sign.
        /// </summary>
        private string _ToleranceOfReadingString;

        /// <summary>
        /// 读数误差公差显示文本
        /// </summary>
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        /// <summary>
        /// Calculate sets this to the absolute value of the reading tolerance, so the two limits
        /// are equal in size.
        /// </summary>
        private double _ToleranceOfHysteresisError;

        /// <summary>
        /// 变差误差公差
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError"); }
        }

        private string _ToleranceOfHysteresisErrorString;

        /// <summary>
        /// 变差误差公差显示文本
        /// </summary>
        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value, "ToleranceOfHysteresisErrorString"); }
        }

        /// <summary>
        /// Only the pressure gauge branch of Calculate sets this, to half the hysteresis tolerance.
        /// </summary>
        private double _ToleranceOfTappedChanges;

        /// <summary>
        /// 开闭变化公差
        /// </summary>
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges"); }
        }

        private string _ToleranceOfTappedChangesString;

        /// <summary>
        /// 开闭变化公差显示文本
        /// </summary>
        public string ToleranceOfTappedChangesString
        {
            get { return _ToleranceOfTappedChangesString; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesString, value, "ToleranceOfTappedChangesString"); }
        }

        /// <summary>
        /// 读数误差、变差和开闭变化是否都合格
        /// </summary>
        public override bool IsPass
        {
            get
            {
                // All three flags must hold; any single false flag makes the whole set point fail.
                if (IsReadingErrorPass && IsHysteresisErrorPass && IsTappedErrorPass)
                    return true;
                return false;
            }
        }

        #endregion

        #region 功能方法

        /// <summary>
        /// 重写计算方法
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Clearing both first means an early return on invalid data leaves Passed and
            // IsValidData unset instead of holding results from an earlier run; ValidData then
            // sets IsValidData again.
            Passed = IsValidData = null;
            if (!ValidData())
                return false;

            foreach (RoundTripPressureRegulatorWithFlowmeterSetPointData pData in SetPointDataList)
            {
                // Cycles flagged as invalid get zeroed errors and empty strings instead of a
                // calculation, yet they stay in the list, so they still count as zero in the
                // maxima and the averages below.
                if (pData.IsInvalidData)
                {
                    pData.ReadingError = pData.HysteresisError = pData.TappedChanges = 0;
                    pData.AscReadingError = pData.DescReadingError = 0;
                    pData.ReadingErrorString = pData.HysteresisErrorString = pData.TappedChangesString = pData.AscReadingErrorString = pData.DescReadingErrorString = "";
                    continue;
                }
                // Each cycle must compute its own errors before the aggregates below read them.
                pData.Calculate();
            }

            // Only these two test data types produce aggregates; for any other type both branches
            // are skipped.
            if (TestData is InnerDevice_PressureGauge_TestData)
            {
                var testdata = TestData as InnerDevice_PressureGauge_TestData;
                var uut = testdata.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                // IsHigh selects the first or second range of the unit under test, and that
                // range's resolution and estimated accuracy drive all the rounding in this branch.
                double resolution = testdata.IsHigh ? uut.Resolution : uut.Resolution2;
                double uutEstimatedAccuracy = testdata.IsHigh ? uut.EstimatedAccuracy : uut.EstimatedAccuracy2;
                
                // The tolerance comes from the first cycle only, and the other cycles are judged
                // against it.
                ToleranceOfReading = testdata.GetSingleSetPointTolerance(CycleData1);
                ToleranceOfReadingString = "±" + ToleranceOfReading.TailComplementZeroToCertainDigits(testdata.UUTDataDigits);

                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
                ToleranceOfHysteresisErrorString = ToleranceOfHysteresisError.TailComplementZeroToCertainDigits(testdata.UUTDataDigits);
                
                // Half the hysteresis tolerance, rounded to 8 decimal places: a reading tolerance
                // of 0.25 gives 0.25 for hysteresis and 0.125 here.
                ToleranceOfTappedChanges = Math.Round(ToleranceOfHysteresisError / 2, 8);
                ToleranceOfTappedChangesString = ToleranceOfTappedChanges.TailComplementZeroToCertainDigits(testdata.UUTDataDigits);

                // The pass checks further down compare Math.Abs of this value, so its sign does
                // not change the verdict.
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData=>pData.ReadingError).ToList());
                MaxReadingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxReadingError, resolution, uutEstimatedAccuracy);

                // Each cycle's ascending reading is rebuilt as set point plus ascending error
                // before averaging: with SetPoint 10 and errors 0.1, 0.2 and 0.3 the average is
                // 10.2.
                double avgAsc = SetPointDataList.Average(pData => pData.AscReadingError + SetPoint);
                AscAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(avgAsc, resolution, uutEstimatedAccuracy);
                AscAverageValueString = DecimalDigitsRound.RoundDataByResolution(AscAverageValue, resolution, uutEstimatedAccuracy);

                double avgDesc = SetPointDataList.Average(pData => pData.DescReadingError + SetPoint);
                DescAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(avgDesc, resolution, uutEstimatedAccuracy);
                DescAverageValueString = DecimalDigitsRound.RoundDataByResolution(DescAverageValue, resolution, uutEstimatedAccuracy);

                // The mean of both directions is built from the unrounded averages, while the
                // difference below uses the rounded AscAverageValue and DescAverageValue.
                AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDoubleDataByResolution((avgAsc + avgDesc) / 2, resolution, uutEstimatedAccuracy);
                AverageValueOfAscDescAverageString = DecimalDigitsRound.RoundDataByResolution(AverageValueOfAscDescAverage, resolution, uutEstimatedAccuracy);
                
                AscDescAverageDiffValue = Math.Abs(AscAverageValue - DescAverageValue);
                AscDescAverageDiffValueString = DecimalDigitsRound.RoundDataByResolution(AscDescAverageDiffValue, resolution, uutEstimatedAccuracy);

                // The cycle with the largest absolute reading error supplies the readings reported
                // at the maximum error. ValidData has ensured the list is not empty.
                RoundTripPressureRegulatorWithFlowmeterSetPointData maxErrorCycleData = SetPointDataList.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
                // Four candidates from the chosen cycle, one for each direction and tapping state;
                // their array order also settles ties, because OrderByDescending keeps equal
                // elements in input order.
                var errorList = new[]
                                    {
                                        new {Value = maxErrorCycleData.AscNotTappedValue, Error = maxErrorCycleData.AscNotTappedReadingError, IsAsc = true, IsTapped = false},
                                        new {Value = maxErrorCycleData.AscTappedValue, Error = maxErrorCycleData.AscTappedReadingError, IsAsc = true, IsTapped = true},
                                        new {Value = maxErrorCycleData.DescNotTappedValue, Error = maxErrorCycleData.DescNotTappedReadingError, IsAsc = false, IsTapped = false},
                                        new {Value = maxErrorCycleData.DescTappedValue, Error = maxErrorCycleData.DescTappedReadingError, IsAsc = false, IsTapped = true},
                                    };

                var profile = testdata.Profile as PressureCalibrationProfile;
                // The ordering is lazy, so each First call below sorts the four candidates again;
                // when absolute errors are equal, the earlier candidate wins.
                var maxError = errorList.OrderByDescending(t => Math.Abs(t.Error));
                // With tapping and method 方式一, each direction reports its candidate with the
                // largest absolute error, tapped or not, and the overall value is the largest of
                // all four.
                if (profile.IsTapping && 
                    testdata.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.方式一)
                {
                    AscUUTValueAtMaxError = maxError.First(t => t.IsAsc).Value;
                    DescUUTValueAtMaxError = maxError.First(t => !t.IsAsc).Value;
                    UUTValueAtMaxError = maxError.First().Value;
                }
                else
                {
                    // Otherwise only tapped readings count: the directional values come straight
                    // from the cycle, and the overall value is the tapped candidate with the
                    // larger absolute error, so errors of 0.2 ascending and -0.3 descending pick
                    // DescTappedValue.
                    AscUUTValueAtMaxError = maxErrorCycleData.AscTappedValue;
                    DescUUTValueAtMaxError = maxErrorCycleData.DescTappedValue;
                    UUTValueAtMaxError = maxError.First(t => t.IsTapped).Value;
                }

                AscUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(AscUUTValueAtMaxError, resolution, uutEstimatedAccuracy);
                DescUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(DescUUTValueAtMaxError, resolution, uutEstimatedAccuracy);
                UUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(UUTValueAtMaxError, resolution, uutEstimatedAccuracy);

                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData=>pData.HysteresisError).ToList());
                MaxHysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(MaxHysteresisError, resolution, uutEstimatedAccuracy);

                MaxTappingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.TappedChanges).ToList());
                MaxTappingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxTappingError, resolution, uutEstimatedAccuracy);

                // A value exactly at the tolerance passes, since the test is less than or equal.
                IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
                IsTappedErrorPass = Math.Abs(MaxTappingError) <= ToleranceOfTappedChanges;
            }
            else if(TestData is InnerDevice_Flowmeter_TestData)
            {
                var testdata = TestData as InnerDevice_Flowmeter_TestData;
                var uut = testdata.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                // Is1 picks the first or second flowmeter's resolution, while one estimated
                // accuracy serves both flowmeters.
                double resolution = testdata.Is1 ? uut.ExtendInfo.Flowmeter1Info.Resolution : uut.ExtendInfo.Flowmeter2Info.Resolution;
                double uutEstimatedAccuracy = uut.FlowmeterEstimatedAccuracy;
                
                // As in the pressure branch, the first cycle sets the tolerance and the hysteresis
                // limit mirrors its absolute value.
                ToleranceOfReading = testdata.GetSingleSetPointTolerance(CycleData1);
                ToleranceOfReadingString = "±" + ToleranceOfReading.TailComplementZeroToCertainDigits(testdata.UUTDataDigits);

                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
                ToleranceOfHysteresisErrorString = ToleranceOfHysteresisError.TailComplementZeroToCertainDigits(testdata.UUTDataDigits);

                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData=>pData.ReadingError).ToList());
                MaxReadingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxReadingError, resolution, uutEstimatedAccuracy);

                double avgAsc = SetPointDataList.Average(pData => pData.AscReadingError + SetPoint);
                AscAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(avgAsc, resolution, uutEstimatedAccuracy);
                AscAverageValueString = DecimalDigitsRound.RoundDataByResolution(AscAverageValue, resolution, uutEstimatedAccuracy);

                double avgDesc = SetPointDataList.Average(pData => pData.DescReadingError + SetPoint);
                DescAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(avgDesc, resolution, uutEstimatedAccuracy);
                DescAverageValueString = DecimalDigitsRound.RoundDataByResolution(DescAverageValue, resolution, uutEstimatedAccuracy);

                AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDoubleDataByResolution((avgAsc + avgDesc) / 2, resolution, uutEstimatedAccuracy);
                AverageValueOfAscDescAverageString = DecimalDigitsRound.RoundDataByResolution(AverageValueOfAscDescAverage, resolution, uutEstimatedAccuracy);
                
                AscDescAverageDiffValue = Math.Abs(AscAverageValue - DescAverageValue);
                AscDescAverageDiffValueString = DecimalDigitsRound.RoundDataByResolution(AscDescAverageDiffValue, resolution, uutEstimatedAccuracy);

                RoundTripPressureRegulatorWithFlowmeterSetPointData maxErrorCycleData = SetPointDataList.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
                // Only the two tapped readings are candidates here, so the overall value at
                // maximum error is whichever tapped direction has the larger absolute error.
                var errorList = new[]
                                    {
                                        new {Value = maxErrorCycleData.AscTappedValue, Error = maxErrorCycleData.AscTappedReadingError, IsAsc = true, IsTapped = true},
                                        new {Value = maxErrorCycleData.DescTappedValue, Error = maxErrorCycleData.DescTappedReadingError, IsAsc = false, IsTapped = true},
                                    };

                var maxError = errorList.OrderByDescending(t => Math.Abs(t.Error));
                AscUUTValueAtMaxError = maxErrorCycleData.AscTappedValue;
                DescUUTValueAtMaxError = maxErrorCycleData.DescTappedValue;
                UUTValueAtMaxError = maxError.First(t => t.IsTapped).Value;

                AscUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(AscUUTValueAtMaxError, resolution, uutEstimatedAccuracy);
                DescUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(DescUUTValueAtMaxError, resolution, uutEstimatedAccuracy);
                UUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(UUTValueAtMaxError, resolution, uutEstimatedAccuracy);

                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData=>pData.HysteresisError).ToList());
                MaxHysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(MaxHysteresisError, resolution, uutEstimatedAccuracy);

                IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
                IsTappedErrorPass = Math.Abs(MaxTappingError) <= ToleranceOfTappedChanges;
            }

            // Passed takes the combined verdict only after the branch has set the flags.
            Passed = IsPass;
            return true;
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // Results are cleared before the cycles, and each cycle then clears its own data; the
            // list and its cycles stay in place.
            ClearResultData();
            foreach (RoundTripPressureRegulatorWithFlowmeterSetPointData pData in SetPointDataList)
            {
                pData.ClearTestData();
            }
        }

        public override void ClearResultData()
        {
            // After the base class has cleared its results, Passed and IsValidData go back to
            // null, the same unset state Calculate starts from.
            base.ClearResultData();
            Passed = IsValidData = null;
        }

        /// <summary>
        /// 验证数据是否合法
        /// </summary>
        /// <returns>数据合法返回true</returns>
        public override bool ValidData()
        {
            // Stops at the first invalid cycle; an empty list counts as invalid, as Calculate needs
            // at least one cycle.
            bool valid = SetPointDataList.Count > 0;
            foreach (RoundTripPressureRegulatorWithFlowmeterSetPointData pData in SetPointDataList)
            {
                if (!pData.ValidData())
                {
                    valid = false;
                    break;
                }
            }
            // The outcome is stored as well as returned, so IsValidData shows the result of the
            // last validation.
            IsValidData = valid;
            return IsValidData.Value;
        }

        /// <summary>
        /// 获取测量点数据，如果不存在，则返回NULL
        /// </summary>
        /// <param name="cycleIndex">循环次数, 从0开始以后的数字为循环次数</param>
        /// <returns></returns>
        public RoundTripPressureRegulatorWithFlowmeterSetPointData this[int cycleIndex]
        {
            get
            {
                // Same lookup as GetSetPointData, including the null result past the end of the
                // list.
                return GetSetPointData(cycleIndex);
            }
        }

        public RoundTripPressureRegulatorWithFlowmeterSetPointData GetSetPointData(int cycleIndex)
        {
            // Null comes back both when no list exists and when the index is at or past Count, so
            // CycleData2 and CycleData3 yield null when fewer cycles were recorded.
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;

            return SetPointDataList[cycleIndex];
        }

        #endregion
    }
}
