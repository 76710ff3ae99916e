/*
 * Holds the final result of one atmospheric pressure sensor set point, built from a list of
 * per-cycle round-trip readings, and turns those readings into averaged values, errors, display
 * strings and pass flags. Calculate clears earlier results, checks the raw readings through
 * ValidData and runs each cycle's own calculation. It then derives averages of reference, UUT and
 * EMF values, an altitude correction, the averaged reading error, and the hysteresis and stability
 * errors, each rounded to the test's digit settings. The stability check compares against
 * LatestCycleAverageReadingError, which ClearResultData keeps and only ClearTestData resets to
 * NaN. Cycles are reached by zero-based index through GetSetPointData, the indexer or CycleData1
 * to CycleData10.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;

#endregion

namespace Cal2.DomainModel.Calibration.SetPointData
{
    #region AtmosphericPressureSensorSetPointFinalResult

    /// <summary>
    /// 單位壓力 的轉換set point資料
    /// </summary>
    [Serializable]
    public class AtmosphericPressureSensorSetPointFinalResult : SetPointFinalResult
    {
        #region field
        
        /// <summary>
        /// UI state only; being NonSerialized, it comes back as false after deserialization instead
        /// of keeping its value.
        /// </summary>
        [NonSerialized]
        private bool _IsCalibrating = false;
        /// <summary>
        /// Also NonSerialized, so a deserialized result always reports false here until it is set
        /// again.
        /// </summary>
        [NonSerialized]
        private bool _IsCompletedCalibrationInCurrentCycleAndCurrentStroke;

        private string _ToleranceOfReadingString;

        /// <summary>
        /// The numeric results start as NaN, meaning not yet calculated, and ClearResultData puts
        /// them back to NaN; each has a matching display string.
        /// </summary>
        private double _AverageRefValue = double.NaN;
        private string _AverageRefValueString;

        private double _AltitudeCorrection = double.NaN;
        private string _AltitudeCorrectionString;

        private double _AscAverageReadingError = double.NaN;
        private string _AscAverageReadingErrorString;

        private double _DescAverageReadingError = double.NaN;
        private string _DescAverageReadingErrorString;

        private double _AverageReadingError = double.NaN;
        private string _AverageReadingErrorString;

        private double _MaxofAcsDescAverageReadingError = double.NaN;
        private string _MaxofAcsDescAverageReadingErrorString;

        /// <summary>
        /// Unlike the other numeric results this one has no NaN initializer, so it reads 0 before
        /// the first Calculate, and ClearResultData does not reset it.
        /// </summary>
        private double _AverageEMFValueOfAscDescAverage;
        private string _AverageEMFValueOfAscDescAverageString;
        /// <summary>
        /// One entry per calibration cycle; Calculate averages over every entry, so the list must
        /// hold at least one cycle before Calculate runs.
        /// </summary>
        private ObservableCollection<RoundTripAtmosphericPressureSensorSetPointData> _SetPointDataList;
        /// <summary>
        /// Average reading error of the latest cycle, used as the reference for the stability
        /// error; NaN means the stability run has no value yet, which ValidStabilityData reports.
        /// </summary>
        private double _LatestCycleAverageReadingError = double.NaN;
        private string _LatestCycleAverageReadingErrorString;
        /// <summary>
        /// Sign-reversed AverageReadingError, set at the end of the reading-error step in
        /// Calculate.
        /// </summary>
        private double _AverageReadingErrorMod = double.NaN;
        private string _AverageReadingErrorModString;

        #endregion

        #region Init

        /// <summary>
        /// 建構式 
        /// </summary>
        /// <param name="testdata"></param>
        public AtmosphericPressureSensorSetPointFinalResult(TestDataBase testdata)
        {
            // TestData is read later as a JJG001_2015_TestData with an
            // AtmosphericPressureSensorInfo UUT, so those are the types this result expects.
            this.TestData = testdata;
            // Starts with an empty cycle list; Calculate cannot run on it until cycles are added.
            this.SetPointDataList = new ObservableCollection<RoundTripAtmosphericPressureSensorSetPointData>();
        }
        
        #endregion

        #region Method
        /// <summary>
        /// 清除 Cycle 捨去之前做校驗時 的結果
        /// </summary>
        public override void ClearTestData()
        {
            // Results are cleared first, then each cycle's raw data, so no derived value survives
            // from the readings being discarded.
            this.ClearResultData();
            foreach (RoundTripAtmosphericPressureSensorSetPointData roundTripData in this.SetPointDataList)
            {
                roundTripData.ClearTestData();
            }
            // Reset here and not in ClearResultData, so a plain recalculation keeps the stability
            // reference while discarding test data drops it.
            this.LatestCycleAverageReadingError = double.NaN;
            this.LatestCycleAverageReadingErrorString = "";
        }

        /// <summary>
        /// ClearResultData
        /// </summary>
        public override void ClearResultData()
        {
            // Base results are cleared first, then this class's own values;
            // LatestCycleAverageReadingError is deliberately left untouched so Calculate can still
            // use it.
            base.ClearResultData();
            // Null means not yet judged; Calculate sets these again only if ValidData succeeds.
            this.Passed = null;
            this.IsValidData = null;
            this.ToleranceOfReadingString = string.Empty;
            this.MaxStabilityError = double.NaN;
            this.MaxStabilityErrorString = string.Empty;

            this.AverageRefValue = double.NaN;
            this.AverageRefValueString = string.Empty;

            this.AltitudeCorrection = double.NaN;
            this.AltitudeCorrectionString = string.Empty;

            this.AscAverageReadingError = double.NaN;
            this.AscAverageReadingErrorString = string.Empty;

            this.DescAverageReadingError = double.NaN;
            this.DescAverageReadingErrorString = string.Empty;

            this.AverageReadingError = double.NaN;
            this.AverageReadingErrorString = string.Empty;

            this.MaxofAcsDescAverageReadingError = double.NaN;
            this.MaxofAcsDescAverageReadingErrorString = string.Empty;

            this.AverageReadingErrorMod = double.NaN;
            this.AverageReadingErrorModString = string.Empty;
        }

        /// <summary>
        /// 驗證是否有資 Count 足夠與 NaN 情形
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // Collects every raw value the calculation depends on so a single NaN check can reject
            // the whole set point.
            List<double> pValueList = new List<double>();
            foreach (RoundTripAtmosphericPressureSensorSetPointData pData in SetPointDataList)
            {
                pValueList.Add(pData.AscRefValue);
                pValueList.Add(pData.AscUUTValue);

                // The as cast gives null if TestData is not a JJG001_2015_TestData, and reading
                // the flag then throws NullReferenceException.
                if ((this.TestData as JJG001_2015_TestData).IsCheckHysteresisError)
                {
                    pValueList.Add(pData.DescRefValue);
                    pValueList.Add(pData.DescUUTValue);
                }
            }
            // The latest-cycle value is required only when stability is checked; otherwise a NaN
            // there does not fail validation.
            if ((this.TestData as JJG001_2015_TestData).IsCheckStability)
            {
                pValueList.Add(this.LatestCycleAverageReadingError);
            }
            // IsValidData is stored as well as returned, so a caller can see why Calculate
            // returned false.
            this.IsValidData = !(PressureDataCalculator.ContainNaN(pValueList));
            return this.IsValidData.Value;
        }

        /// <summary>
        /// 開始計算數據
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Clearing before validation means an invalid set point ends with all results NaN or
            // empty and Passed null, not stale values from an earlier run.
            this.ClearResultData();
            // Returns false without touching the cycles when any required raw value is NaN.
            if (!this.ValidData()) return false;

            // Each cycle computes its own values before anything here averages them, so the
            // per-cycle errors and actual values read below are current.
            foreach (RoundTripAtmosphericPressureSensorSetPointData pData in SetPointDataList)
            {
                pData.Calculate();
            }

            JJG001_2015_TestData testData = this.TestData as JJG001_2015_TestData;

            // Used for the EMF conversion, the altitude unit name and the range span; a UUT of
            // another type gives null here and the later accesses throw.
            AtmosphericPressureSensorInfo pGauge = this.TestData.UUTInfo
                                as AtmosphericPressureSensorInfo;
            // Supplies the altitude correction switch and value; null if the profile is of another
            // type.
            Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile profile 
                                            = testData.Profile as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile;
            #region Ver:2013.12.18.01 , includes Stability Error
            #region 計算讀數誤差 MaxReadingError

            this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(this.SetPointDataList.Select
                                                                          (
                                                                                pData => pData.ReadingError
                                                                          ).ToList()
                                                                        );
            this.MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(MaxReadingError,
                                                                               testData.UUTDecimalDigits, "");
            #endregion

            #region 計算上升 平均值上升壓力轉換值 (Ver:2013.12.18.01)
            // Enumerable.Average throws InvalidOperationException on an empty list, which is why
            // at least one cycle is required; result1 is kept unrounded for the combined average
            // below.
            double result1 = this.SetPointDataList.Average(pData => pData.AscUUTActualValue);

            this.AscAverageValue = DecimalDigitsRound.RoundDouble(result1, testData.UUTDecimalDigits);
            this.AscAverageValueString = DecimalDigitsRound.Round45(AscAverageValue, testData.UUTDecimalDigits);
            #endregion

            #region 計算下降 平均值下降壓力轉換值 
            // For a round trip the falling values join the averages; otherwise the rising averages
            // alone stand for both directions.
            if (testData.IsRoundTrip)
            {
                double result2 = this.SetPointDataList.Average(pData => pData.DescUUTActualValue);

                this.DescAverageValue = DecimalDigitsRound.RoundDouble(result2, testData.UUTDecimalDigits);
                this.DescAverageValueString = DecimalDigitsRound.Round(DescAverageValue,
                                                                       testData.UUTDecimalDigits);

                // Built from the unrounded averages and rounded once; for example rising 1000.24
                // and falling 1000.02 at two digits give 1000.13.
                this.AverageValueOfAscDescAverage
                    = DecimalDigitsRound.RoundDouble((result1 + result2) / 2.0, testData.UUTDecimalDigits);

                // Each cycle's rising and falling references are averaged first, then over cycles;
                // this value feeds the altitude correction further down, so it must be set before
                // that step.
                this.AverageRefValue = DecimalDigitsRound.RoundDouble(
                    this.SetPointDataList.Average(pData => (pData.AscRefValue + pData.DescRefValue) / 2.0),
                    testData.UUTDecimalDigits
                    );

            }
            else
            {
                // Without a round trip the combined average equals the rising average and the
                // reference average uses rising references only.
                this.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble(result1, testData.UUTDecimalDigits);

                this.AverageRefValue = DecimalDigitsRound.RoundDouble(
                    this.SetPointDataList.Average(pData => pData.AscRefValue),
                    testData.UUTDecimalDigits
                    );

            }

            this.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(AverageValueOfAscDescAverage,
                                                                               testData.UUTDecimalDigits);

            this.AverageRefValueString = DecimalDigitsRound.Round(AverageRefValue, testData.UUTDecimalDigits);

            #endregion

            #region 計算上升&下降 平均值 EMF
          
            // Values already recorded as electric signals are averaged as they are; otherwise each
            // pressure reading is converted to EMF first. Without a round trip the rising average
            // stands for both sides.
            double resultAvgEMF1
                = this.SetPointDataList.Average(pData => pGauge.IsElectricSignalData ? pData.AscUUTValue
                                                                            : pGauge.PressureToEMF(pData.AscUUTValue));
            double resultAvgEMF2
                = !testData.IsRoundTrip ? resultAvgEMF1
                : this.SetPointDataList.Average(pData => pGauge.IsElectricSignalData ? pData.DescUUTValue
                                                                            : pGauge.PressureToEMF(pData.DescUUTValue));

            // Rounded with the EMF digit count, not the pressure digit count; without a round trip
            // resultAvgEMF2 equals resultAvgEMF1, so this is just the rising EMF average.
            this.AverageEMFValueOfAscDescAverage
                = DecimalDigitsRound.RoundDouble((resultAvgEMF1 + resultAvgEMF2) / 2.0, testData.UUTEMFDecimalDigits);

            this.AverageEMFValueOfAscDescAverageString = DecimalDigitsRound.Round(AverageEMFValueOfAscDescAverage,
                                                                                  testData.UUTEMFDecimalDigits);
            #endregion

            #region 取得最大誤差處的UUT值 (ResultPage請用此變數當最大誤差處的UUT值)


            // Picks the cycle with the largest absolute combined reading error; OrderByDescending
            // is stable, so on a tie the earliest cycle in the list wins.
            var data
                = SetPointDataList.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
            
            AscUUTValueAtMaxError = data.AscUUTActualValue;
            AscUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(AscUUTValueAtMaxError,
                                                                     testData.UUTDecimalDigits);


            // Taken from the same cycle as the rising value, whether or not the test is a round
            // trip.
            DescUUTValueAtMaxError = data.DescUUTActualValue;
            DescUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(DescUUTValueAtMaxError,
                                                                      testData.UUTDecimalDigits);

            // The rising and falling maximum error strings are searched separately, so they can
            // come from different cycles than the one chosen above and from each other.
            var data1 =
                SetPointDataList.OrderByDescending(t => Math.Abs(t.AscReadingError)).FirstOrDefault();
            AscUUTMaxErrorValueString = data1.AscReadingErrorString;

            var data2 =
                SetPointDataList.OrderByDescending(t => Math.Abs(t.DescReadingError)).FirstOrDefault();
            DescUUTMaxErrorValueString = data2.DescReadingErrorString;

            // Within the chosen cycle, the direction with the larger absolute error decides which
            // UUT value is reported; equal magnitudes select the falling value.
            UUTValueAtMaxError = Math.Abs(data.AscReadingError) > Math.Abs(data.DescReadingError) ? AscUUTValueAtMaxError : DescUUTValueAtMaxError;
            UUTValueAtMaxErrorString = DecimalDigitsRound.Round45(UUTValueAtMaxError, testData.UUTDecimalDigits);

            #endregion

            #region Ver:2014.07.29.02 加入高度修正(Altitude Correction) UI 需額外顯示
            
            // With the correction disabled the value is a rounded zero, so the sums below are
            // unchanged.
            if (!profile.IsEnableAltitudeCorrection)
            {
                this.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0.0, testData.UUTDecimalDigits);
            }
            else
            {
                // Depends on AverageRefValue computed above and on the UUT range unit name.
                this.AltitudeCorrection = DecimalDigitsRound.RoundDouble(
                                            profile.CalAltitudeDiffCorrectionValue(AverageRefValue, pGauge.Range.Unit.Name),
                                            testData.UUTDecimalDigits);

            }
            this.AltitudeCorrectionString = DecimalDigitsRound.Round(AltitudeCorrection, testData.UUTDecimalDigits);
             
            #endregion


            #region 計算上升 平均值 PV相差值
            // This rising average carries no altitude correction; the correction is added only in
            // the combined average of a round trip.
            this.AscAverageReadingError
                = DecimalDigitsRound.RoundDouble(
                    this.SetPointDataList.Average(pData => pData.AscReadingError)
                     , testData.UUTDecimalDigits
                    );

            this.AscAverageReadingErrorString = DecimalDigitsRound.Round(AscAverageReadingError, testData.UUTDecimalDigits);
            #endregion

            #region 計算下降 平均值 PV相差值
            if (testData.IsRoundTrip)
            {

                this.DescAverageReadingError
                    = DecimalDigitsRound.RoundDouble(
                        this.SetPointDataList.Average(pData => pData.DescReadingError)
                         , testData.UUTDecimalDigits
                        );

                this.DescAverageReadingErrorString = DecimalDigitsRound.Round(DescAverageReadingError,
                                                                              testData.UUTDecimalDigits);



                // Both directional averages get the same correction before being averaged, so the
                // combined error is the plain average plus the correction.
                double resultx1 = this.SetPointDataList.Average(pData => pData.AscReadingError)
                                    + AltitudeCorrection;
                                              
                double resultx2 = this.SetPointDataList.Average(pData => pData.DescReadingError) 
                                    + AltitudeCorrection;

                // Example: rising errors 0.2 and 0.4, falling 0.1 and 0.3, correction 0.05 give
                // 0.35 and 0.25, averaged to 0.30.
                this.AverageReadingError
                    = DecimalDigitsRound.RoundDouble(
                        (resultx1 + resultx2) / 2.0,
                         testData.UUTDecimalDigits
                        );


                // Signed maximum, not by magnitude: averages of -0.5 and 0.1 give 0.1.
                this.MaxofAcsDescAverageReadingError
                        = DecimalDigitsRound.RoundDouble(
                            Math.Max(AscAverageReadingError, DescAverageReadingError),
                            testData.UUTDecimalDigits
                            );
            }
            else
            {
                // Without a round trip the averaged error is the rising average only; each
                // cycle's error already carries its altitude correction.
                this.AverageReadingError
                        = DecimalDigitsRound.RoundDouble(
                            AscAverageReadingError,
                            testData.UUTDecimalDigits
                            );

                // Without a round trip this equals the rising average.
                this.MaxofAcsDescAverageReadingError
                       = DecimalDigitsRound.RoundDouble(
                           this.AscAverageReadingError,
                           testData.UUTDecimalDigits
                           );
            }

            this.AverageReadingErrorString = DecimalDigitsRound.Round(AverageReadingError, testData.UUTDecimalDigits);

            this.MaxofAcsDescAverageReadingErrorString = DecimalDigitsRound.Round(MaxofAcsDescAverageReadingError, testData.UUTDecimalDigits);


            // With AverageReadingError 0.30 this stores -0.30.
            this.AverageReadingErrorMod
                    = DecimalDigitsRound.RoundDouble(
                        -  AverageReadingError,
                        testData.UUTDecimalDigits
                        );

            this.AverageReadingErrorModString = DecimalDigitsRound.Round(AverageReadingErrorMod, testData.UUTDecimalDigits);
            #endregion

            #region 計算最大讀數誤差

            // The reading error judged against tolerance is the averaged error, including altitude
            // correction in a round trip.
            this.MaxReadingError = this.AverageReadingError;
            // Percent of the full range span, for example 0.30 over a range of 500 to 1100 gives
            // 0.05; equal range ends divide by zero and give infinity or NaN without throwing.
            this.MaxReadingErrorPercent = this.MaxReadingError / Math.Abs(pGauge.Range.Up.P - pGauge.Range.Down.P) * 100.0;
            this.MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(MaxReadingError,
                                                                                  testData.UUTDecimalDigits, "");

            // Tolerance is inclusive, so an error equal to ToleranceOfReading passes.
            this.IsReadingErrorPass = Math.Abs(MaxReadingError) <= testData.ToleranceOfReading;

            #endregion

            #region 判斷是否通過
            // When hysteresis is not calibrated, the reading error alone sets Passed; stability
            // can still turn it false below.
            if (testData.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.Passed = this.IsReadingErrorPass;
            }
            else
            {

                #region 計算遲滯誤差 MaxAverageReadingError
                // The altitude correction is added to both sides, so it cancels in the difference;
                // with the example above the result is 0.35 - 0.25 = 0.10.
                double resulty1 = this.SetPointDataList.Average(pData => pData.AscReadingError)
                                            + AltitudeCorrection;

                double resulty2 = this.SetPointDataList.Average(pData => pData.DescReadingError)
                                            + AltitudeCorrection;

                this.MaxHysteresisError = Math.Abs(resulty1 - resulty2);

                this.MaxHysteresisErrorString = DecimalDigitsRound.Round(MaxHysteresisError, testData.UUTDecimalDigits);
                #endregion

                // Inclusive comparison like the reading check; Passed needs both the reading and
                // hysteresis checks.
                this.IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= testData.ToleranceOfHysteresisError;
                this.Passed = this.IsReadingErrorPass && this.IsHysteresisErrorPass;
            }
            #endregion

            // This step can only lower Passed to false; it never turns a failed result into a
            // pass.
            if (testData.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {

                #region 計算最大穩定性誤差 MaxDurabilityError

                // Each cycle's rising and falling errors are averaged, then averaged over cycles
                // and rounded, without the altitude correction. Without a round trip only the
                // rising errors are averaged.
                double PVAverage
                    = DecimalDigitsRound.RoundDouble(
                        testData.IsRoundTrip ? this.SetPointDataList.Average(pData => (pData.AscReadingError + pData.DescReadingError) / 2.0)
                                             : this.SetPointDataList.Average(pData => pData.AscReadingError),
                         testData.UUTDecimalDigits
                        );

                // Example: per-cycle means 0.15 and 0.35 give PVAverage 0.25; a latest-cycle value
                // of 0.30 gives a stability error of 0.05. A NaN latest value makes the error NaN.
                this.MaxStabilityError = Math.Abs(LatestCycleAverageReadingError - PVAverage);
                this.MaxStabilityErrorString = DecimalDigitsRound.Round(MaxStabilityError,
                                                                        testData.UUTDecimalDigits);
                #endregion

                // Any comparison with NaN is false, so a NaN stability error fails the check and
                // sets Passed to false.
                this.IsStabilityErrorPass = (testData.ToleranceOfStability >= this.MaxStabilityError) ? true : false;
                if (!this.IsStabilityErrorPass)
                {
                    this.Passed = false;
                }
             }

            // 以先前運算取得之 MaxReadingError 重新判定讀數誤差是否通過
            if (!double.IsNaN(MaxReadingError)) IsReadingErrorPass = Math.Abs(MaxReadingError) <= testData.ToleranceOfReading;

            #region Ver:2014.07.21.03 遲滯誤差分開計算  取MaxHysteresisError
            // The overall pass flag is first set above from the averaged hysteresis; this
            // overwrite replaces the displayed hysteresis with the largest per-cycle value,
            // re-judges IsHysteresisErrorPass and, when hysteresis is checked, fails Passed on it.
            MaxHysteresisError = this.SetPointDataList.Max(pData => pData.HysteresisError);
            // The NaN guard below leaves the earlier pass flag in place when the per-cycle maximum
            // is NaN.
            this.MaxHysteresisErrorString = DecimalDigitsRound.Round45(MaxHysteresisError, testData.UUTDecimalDigits);

            if (!double.IsNaN(MaxHysteresisError)) IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= testData.ToleranceOfHysteresisError;
            // Only hysteresis-checked tests are failed here, and a passing value never resets
            // Passed to true.
            if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && !IsHysteresisErrorPass) this.Passed = false;

            #endregion

            #endregion

            // True means the calculation ran; whether the set point passed is in Passed.
            return true;
        }
        /// <summary>
        /// Ver:2014.07.30.01 穩定性測試有沒有算完
        /// </summary>
        /// <returns></returns>
        public bool ValidStabilityData()
        {
            // The stability value counts as ready once it is anything but NaN; ClearTestData sets
            // it back to NaN.
            return !double.IsNaN(this.LatestCycleAverageReadingError);
        }

        public RoundTripAtmosphericPressureSensorSetPointData this[int cycleIndex]
        {
            // Same bounds handling as GetSetPointData: null for an index past the end.
            get { return this.GetSetPointData(cycleIndex); }
        }

        /// <summary>
        /// 取得Cycle
        /// </summary>
        /// <param name="cycleIndex"></param>
        /// <returns></returns>
        public RoundTripAtmosphericPressureSensorSetPointData GetSetPointData(int cycleIndex)
        {
            // A null list or an index at or beyond Count gives null instead of an exception.
            if (this.SetPointDataList == null || cycleIndex >= this.SetPointDataList.Count) return null;
            // A negative index is not guarded and makes the collection indexer throw
            // ArgumentOutOfRangeException.
            return this.SetPointDataList[cycleIndex];
        }

        #endregion

        #region Properties
        /// <summary>
        /// 是否在校正中 此變數用來判斷數據錄製按鈕的顯示狀態 ,此欄位僅此地使用沒必要被填寫在Document中
        /// </summary>
        public bool IsCalibrating
        {
            get { return this._IsCalibrating; }
            set
            {
                // Unlike most properties here, the name is passed as an expression instead of a
                // string literal.
                base.SetPropertyValue(ref _IsCalibrating, value, () => this.IsCalibrating);
            }
        }

        public bool IsCompletedCalibrationInCurrentCycleAndCurrentStroke
        {
            get { return this._IsCompletedCalibrationInCurrentCycleAndCurrentStroke; }
            set
            {
                base.SetPropertyValue(ref _IsCompletedCalibrationInCurrentCycleAndCurrentStroke, 
                                      value, () => this.IsCompletedCalibrationInCurrentCycleAndCurrentStroke);
            }
        }
       

        /// <summary>
        /// ToleranceOfReadingString
        /// </summary>
        public string ToleranceOfReadingString
        {
            get { return this._ToleranceOfReadingString; }
            set
            {
                // Compare-then-notify setter: listeners hear of a change only when the value
                // differs, so repeating the same string raises nothing.
                if (this._ToleranceOfReadingString != value)
                {
                    this._ToleranceOfReadingString = value;
                    OnPropertyChanged("ToleranceOfReadingString");
                }
            }
        }

        /// <summary>
        /// AverageRefValue
        /// </summary>
        public double AverageRefValue
        {
            get { return this._AverageRefValue; }
            set
            {
                // Because NaN never equals NaN, assigning NaN when the field already holds NaN
                // still raises the notification; the other double properties with this setter
                // behave the same.
                if (this._AverageRefValue != value)
                {
                    this._AverageRefValue = value;
                    OnPropertyChanged("AverageRefValue");
                }
            }
        }
        /// <summary>
        /// AverageRefValueString
        /// </summary>
        public string AverageRefValueString
        {
            get { return this._AverageRefValueString; }
            set
            {
                if (this._AverageRefValueString != value)
                {
                    this._AverageRefValueString = value;
                    OnPropertyChanged("AverageRefValueString");
                }
            }
        }

        /// <summary>
        /// AltitudeCorrection
        /// </summary>
        public double AltitudeCorrection
        {
            get { return this._AltitudeCorrection; }
            set
            {
                if (this._AltitudeCorrection != value)
                {
                    this._AltitudeCorrection = value;
                    OnPropertyChanged("AltitudeCorrection");
                }
            }
        }
        /// <summary>
        /// AltitudeCorrectionString
        /// </summary>
        public string AltitudeCorrectionString
        {
            get { return this._AltitudeCorrectionString; }
            set
            {
                if (this._AltitudeCorrectionString != value)
                {
                    this._AltitudeCorrectionString = value;
                    OnPropertyChanged("AltitudeCorrectionString");
                }
            }
        }


        /// <summary>
        /// AscAverageReadingError
        /// </summary>
        public double AscAverageReadingError
        {
            get { return this._AscAverageReadingError; }
            set
            {
                if (this._AscAverageReadingError != value)
                {
                    this._AscAverageReadingError = value;
                    OnPropertyChanged("AscAverageReadingError");
                }
            }
        }
        /// <summary>
        /// AscAverageReadingErrorString
        /// </summary>
        public string AscAverageReadingErrorString
        {
            get { return this._AscAverageReadingErrorString; }
            set
            {
                if (this._AscAverageReadingErrorString != value)
                {
                    this._AscAverageReadingErrorString = value;
                    OnPropertyChanged("AscAverageReadingErrorString");
                }
            }
        }

        /// <summary>
        /// DescAverageReadingError
        /// </summary>
        public double DescAverageReadingError
        {
            get { return this._DescAverageReadingError; }
            set
            {
                if (this._DescAverageReadingError != value)
                {
                    this._DescAverageReadingError = value;
                    OnPropertyChanged("DescAverageReadingError");
                }
            }
        }
        /// <summary>
        /// DescAverageReadingErrorString
        /// </summary>
        public string DescAverageReadingErrorString
        {
            get { return this._DescAverageReadingErrorString; }
            set
            {
                if (this._DescAverageReadingErrorString != value)
                {
                    this._DescAverageReadingErrorString = value;
                    OnPropertyChanged("DescAverageReadingErrorString");
                }
            }
        }

        /// <summary>
        /// AverageReadingError
        /// </summary>
        public double AverageReadingError
        {
            get { return this._AverageReadingError; }
            set
            {
                if (this._AverageReadingError != value)
                {
                    this._AverageReadingError = value;
                    OnPropertyChanged("AverageReadingError");
                }
            }
        }
        /// <summary>
        /// AverageReadingErrorString
        /// </summary>
        public string AverageReadingErrorString
        {
            get { return this._AverageReadingErrorString; }
            set
            {
                if (this._AverageReadingErrorString != value)
                {
                    this._AverageReadingErrorString = value;
                    OnPropertyChanged("AverageReadingErrorString");
                }
            }
        }
        /// <summary>
        /// MaxofAcsDescAverageReadingError
        /// </summary>
        public double MaxofAcsDescAverageReadingError
        {
            get { return this._MaxofAcsDescAverageReadingError; }
            set
            {
                if (this._MaxofAcsDescAverageReadingError != value)
                {
                    this._MaxofAcsDescAverageReadingError = value;
                    OnPropertyChanged("MaxofAcsDescAverageReadingError");
                }
            }
        }

        /// <summary>
        /// MaxofAcsDescAverageReadingErrorString
        /// </summary>
        public string MaxofAcsDescAverageReadingErrorString
        {
            get { return this._MaxofAcsDescAverageReadingErrorString; }
            set
            {
                // Uses the base helper with the property name as a string rather than the explicit
                // compare-and-notify pattern above.
                base.SetPropertyValue(ref _MaxofAcsDescAverageReadingErrorString, value, "MaxofAcsDescAverageReadingErrorString");
            }
        }

        /// <summary>
        /// 上升&下降 平均值 EMF值
        /// </summary>
        public double AverageEMFValueOfAscDescAverage
        {
            get { return this._AverageEMFValueOfAscDescAverage; }
            set
            {
                base.SetPropertyValue(ref _AverageEMFValueOfAscDescAverage, 
                                      value, () => this.AverageEMFValueOfAscDescAverage);
            }
        }

        /// <summary>
        /// 上升&下降 平均值 EMF值 String
        /// </summary>
        public string AverageEMFValueOfAscDescAverageString
        {
            get { return this._AverageEMFValueOfAscDescAverageString; }
            set
            {
                base.SetPropertyValue(ref _AverageEMFValueOfAscDescAverageString, 
                                    value, () => this.AverageEMFValueOfAscDescAverageString);
            }
        }
       

        /// <summary>
        /// SetPointDataList
        /// </summary>
        public ObservableCollection<RoundTripAtmosphericPressureSensorSetPointData> SetPointDataList 
        {
            get { return this._SetPointDataList; }
            set
            {
                // Replacing the list notifies listeners of the new collection; CycleData1 to
                // CycleData10 read from whatever list is current.
                SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList");
            }
        }

        /// <summary>
        /// LatestCycleAverageReadingError
        /// </summary>
        public double LatestCycleAverageReadingError
        {
            get { return this._LatestCycleAverageReadingError; }
            set
            {
                // Set from outside once the stability cycle is evaluated; Calculate reads it after
                // ClearResultData, which does not reset it.
                if (this._LatestCycleAverageReadingError != value)
                {
                    this._LatestCycleAverageReadingError = value;
                    OnPropertyChanged("LatestCycleAverageReadingError");
                }
            }
        }

        /// <summary>
        /// LatestCycleAverageReadingErrorString
        /// </summary>
        public string LatestCycleAverageReadingErrorString
        {
            get { return this._LatestCycleAverageReadingErrorString; }
            set
            {
                if (this._LatestCycleAverageReadingErrorString != value)
                {
                    this._LatestCycleAverageReadingErrorString = value;
                    OnPropertyChanged("LatestCycleAverageReadingErrorString");
                }
            }
        }

        /// <summary>
        /// AverageReadingErrorMod
        /// </summary>
        public double AverageReadingErrorMod
        {
            get { return this._AverageReadingErrorMod; }
            set
            {
                if (this._AverageReadingErrorMod != value)
                {
                    this._AverageReadingErrorMod = value;
                    OnPropertyChanged("AverageReadingErrorMod");
                }
            }
        }
        /// <summary>
        /// AverageReadingErrorModString
        /// </summary>
        public string AverageReadingErrorModString
        {
            get { return this._AverageReadingErrorModString; }
            set
            {
                if (this._AverageReadingErrorModString != value)
                {
                    this._AverageReadingErrorModString = value;
                    OnPropertyChanged("AverageReadingErrorModString");
                }
            }
        }
        /// <summary>
        /// 循环第0個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData1
        {
            // Fixed zero-based slots for binding: CycleData1 is index 0, and any slot beyond the
            // current cycle count returns null.
            get { return this.GetSetPointData(0); }
        }

        /// <summary>
        /// 循环第1個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData2
        {
            get { return this.GetSetPointData(1); }
        }

        /// <summary>
        /// 循环第2個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData3
        {
            get { return this.GetSetPointData(2); }
        }

        /// <summary>
        /// 循环第3個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData4
        {
            get { return this.GetSetPointData(3); }
        }

        /// <summary>
        /// 循环第4個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData5
        {
            get { return this.GetSetPointData(4); }
        }

        /// <summary>
        /// 循环第5個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData6
        {
            get { return this.GetSetPointData(5); }
        }

        /// <summary>
        /// 循环第6個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData7
        {
            get { return this.GetSetPointData(6); }
        }

        /// <summary>
        /// 循环第7個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData8
        {
            get { return this.GetSetPointData(7); }
        }

        /// <summary>
        /// 循环第8個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData9
        {
            get { return this.GetSetPointData(8); }
        }

        /// <summary>
        /// 循环第9個cycle的資料
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData CycleData10
        {
            // Last fixed slot, index 9; cycles beyond the tenth are reachable only through the
            // indexer or GetSetPointData.
            get { return this.GetSetPointData(9); }
        }

        #endregion

    }
    #endregion
}
