/*
 * Calculates and judges an RTD indicator calibration item with five sub-results: reading error,
 * hysteresis error, data difference, ΔTCR and upper-limit-point error. Calculate clears old
 * results and computes every set point. CalculateFinalError then runs the base errors, the ΔTCR
 * from the 0 °C and 100 °C points, and the upper-limit-point error. JudgeCalculateResult folds the
 * sub-statuses into the item's own status. The upper-limit point is optional:
 * IsNeedAddUpperLimitPointErrorTestItem reports when it applies, and
 * InitilizeTestItemOfUpperLimitPointError enables it and creates its set-point data, so that a
 * passing upper-limit point can outweigh a failed ΔTCR.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.RTD;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class GBT30121_2013_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        /// <summary>
        /// Starts empty, so CalculateUpperLimitPointError skips the upper-limit check until
        /// InitilizeTestItemOfUpperLimitPointError stores a point ID.
        /// </summary>
        private string _UpperLimitPointInnerID = string.Empty;

        public override Type SetPointDataReflectionType
        {
            // InitilizeTestItemOfUpperLimitPointError creates instances of this type through
            // Activator with a calibration point and TestData as constructor arguments. The result
            // must cast to TemperatureDUTSetPointDataFinalResultBase, or the new point is not
            // added.
            get { return typeof(IndustrialRTDSetPointDataFinalResult); }
        }

        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A new collection is built on every read, so JudgeCalculateResult, which reads
                // this several times, always sees the current sub-item properties.
                return new ObservableCollection<TestResultItemBase>
                {
                    TestItemOfReadingError,
                    TestItemOfHysteresisError,
                    TestItemOfDataDifference,
                    TestItemOfDeltaTCR,
                    TestItemOfUpperLimitPointError
                };
            }
        }

        private DeltaTCRTestItem _TestItemOfDeltaTCR;

        public DeltaTCRTestItem TestItemOfDeltaTCR
        {
            get { return _TestItemOfDeltaTCR; }
            set
            {
                SetPropertyValue(ref _TestItemOfDeltaTCR, value, () => TestItemOfDeltaTCR);
            }
        }

        private TestResultItemWithError _TestItemOfUpperLimitPointError;

        public TestResultItemWithError TestItemOfUpperLimitPointError
        {
            get { return _TestItemOfUpperLimitPointError; }
            set
            {
                SetPropertyValue(ref _TestItemOfUpperLimitPointError, value, () => TestItemOfUpperLimitPointError);
            }
        }

        public string UpperLimitPointInnerID
        {
            get { return _UpperLimitPointInnerID; }
            set
            {
                SetPropertyValue(ref _UpperLimitPointInnerID, value, "UpperLimitPointInnerID");
            }
        }

        public GBT30121_2013_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        public void InitilizeTestItemOfUpperLimitPointError(string upperLimitPointInnerID)
        {
            // Stops without any change when no ID is given or there is no set-point list to add
            // to.
            if (string.IsNullOrEmpty(upperLimitPointInnerID) || SetPointDatas == null) return;
            var cp = CalibrationItemProfile.Points.FirstOrDefault(t => t.InnerID == upperLimitPointInnerID);
            if (cp == null) return;
            // The UUT must be listed in the profile's set-point configuration for this point;
            // otherwise the upper-limit item stays untouched.
            if (!CalibrationItemProfile.SetPointConfigDicts[cp.InnerID].Contains(TestData.UUTInfo.UUTID)) return;
            TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfUpperLimitPointError.IsCheck = true;
            UpperLimitPointInnerID = upperLimitPointInnerID;
            // The item is enabled even when data for this point already exists, but no second
            // set-point data is created for the same point.
            if (SetPointDatas.Any(t => t.CalibrationPoint.InnerID == upperLimitPointInnerID)) return;
            var newSetPointData = Activator.CreateInstance(SetPointDataReflectionType, cp, TestData) as TemperatureDUTSetPointDataFinalResultBase;
            if (newSetPointData != null) SetPointDatas.Add(newSetPointData);
            // Re-sequences the list after the add; this also runs when the created instance was
            // null and nothing was added.
            SequencingService.SetCollectionSequence(SetPointDatas);
        }

        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            base.CalculateFinalError(noPassContentStringBuilder);
            CalculateTCR(noPassContentStringBuilder);
            CalculateUpperLimitPointError(noPassContentStringBuilder);
        }

        public override bool Calculate(StringBuilder noPassContentStringBuilder)
        {
            // Clearing comes first so that an early false return leaves no stale results from a
            // previous run.
            ClearResultData();
            if (!IsCheck || noPassContentStringBuilder == null) return false;
            // Final errors need every set point calculated first. A failure stops here, so the
            // item status is not re-judged.
            if (!CalculateAllSetPointData(noPassContentStringBuilder)) return false;
            CalculateFinalError(noPassContentStringBuilder);
            // Judging must follow CalculateFinalError, because it reads the sub-item statuses that
            // step sets.
            JudgeCalculateResult();

            return true;
        }

        public override bool CalculateAllSetPointData(StringBuilder noPassContentStringBuilder)
        {
            // Null or empty set-point data counts as invalid and adds a single message.
            bool result = SetPointDatas != null && SetPointDatas.Count > 0;
            if (!result)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }
            // Decimal digits are set up before any set point is calculated.
            InitializeDecimalDigits();
            foreach (var setPointData in SetPointDatas)
            {
                setPointData.AssignmentData();
                // Because of the short-circuit, a point whose Calculate fails gets no final error.
                // The loop still processes the remaining points, and a single message is added
                // after it.
                if (!setPointData.Calculate() || !CalculateSetPointFinalError(setPointData))
                {
                    result = false;
                }
            }
            if (!result)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }
            return true;
        }

        protected override void JudgeCalculateResult()
        {
            // Every sub-item is Pass or NotCalibration: the item passes. Otherwise, any sub-item
            // still InCalibration keeps the whole item InCalibration.
            if (InnerTestItem.All(item => item.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                if (InnerTestItem.Any(item => item.TestItemStatus == CalibrationRecordTestItemStatus.InCalibration))
                {
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                }
                else if (InnerTestItem.All(item => item.CalibrationItemCode == TestItemOfDeltaTCR.CalibrationItemCode ?
                    item.TestItemStatus == CalibrationRecordTestItemStatus.UnPass : item.CalibrationItemCode == TestItemOfUpperLimitPointError.CalibrationItemCode ?
                    item.TestItemStatus == CalibrationRecordTestItemStatus.Pass : item.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                    item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                {
                    TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                }
            }
        }

        private void CalculateTCR(StringBuilder noPassContentStringBuilder)
        {
            // An unchecked ΔTCR item only gets "---" placeholders; its status is not changed.
            if (!TestItemOfDeltaTCR.IsCheck)
            {
                TestItemOfDeltaTCR.TCRStr = "---";
                TestItemOfDeltaTCR.NominalTCRStr = "---";
                TestItemOfDeltaTCR.DeltaTCRStr = "---";
                TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr = "---";
                TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr = "---";
            }
            else
            {
                if (noPassContentStringBuilder == null) return;
                if (SetPointDatas == null || SetPointDatas.Count == 0) return;
                // Picks the points set to 0 and 100 in °C, compared within 1e-7. Points at those
                // values in other units are not matched.
                var data0Result = SetPointDatas.FirstOrDefault(t => Math.Abs(t.CalibrationPoint.SetPoint - 0.0) < 0.0000001 && TemperatureUnit.Parse(t.CalibrationPoint.Unit) == TemperatureUnit.C);
                var data100Result = SetPointDatas.FirstOrDefault(t => Math.Abs(t.CalibrationPoint.SetPoint - 100.0) < 0.0000001 && TemperatureUnit.Parse(t.CalibrationPoint.Unit) == TemperatureUnit.C);
                // Both points are calculated again here. If either is missing or fails, the ΔTCR
                // item keeps its cleared values.
                if (data0Result != null && data0Result.Calculate() && data100Result != null && data100Result.Calculate())
                {
                    var rtd = TestData.UUTInfo as RTDInfo;
                    var data0Values = data0Result.Select<RTDSetPointData, double>(t => t.e);
                    var data100Values = data100Result.Select<RTDSetPointData, double>(t => t.e);
                    // If either point has no e values, nothing is computed, and averaging an empty
                    // set is avoided.
                    if (data0Values.Count == 0 || data100Values.Count == 0) return;
                    var average0 = data0Values.Average();
                    var average100 = data100Values.Average();
                    // The 0 °C point's maximum reading error, in that point's unit, is what
                    // selects the ΔTCR tolerance below.
                    var maxError = data0Result.MaxReadingError;
                    // The mean coefficient over the 0–100 span. Example: average0 = 100.0 and
                    // average100 = 138.5 give (1.385 − 1) × 0.01 = 0.00385. The value is stored
                    // unrounded; only its string is rounded.
                    TestItemOfDeltaTCR.TCR = (average100 / average0 - 1) * 0.01;
                    TestItemOfDeltaTCR.TCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.TCR, rtd.DeltaTCRDigits);
                    var converter = rtd.GetConverter();
                    // Without a converter, TCR and its string are already set, but the nominal,
                    // delta and status are left unset.
                    if (converter == null) return;
                    // The same formula, applied to the converter's nominal values at 100 and 0, is
                    // rounded to DeltaTCRDigits before it is subtracted.
                    TestItemOfDeltaTCR.NominalTCR = DecimalDigitsRound.RoundDouble((converter.TtoE(100.0) / converter.TtoE(0.0) - 1.0) * 0.01, rtd.DeltaTCRDigits);
                    TestItemOfDeltaTCR.NominalTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.NominalTCR, rtd.DeltaTCRDigits);
                    TestItemOfDeltaTCR.DeltaTCR = DecimalDigitsRound.RoundDouble(TestItemOfDeltaTCR.TCR - TestItemOfDeltaTCR.NominalTCR, rtd.DeltaTCRDigits);
                    TestItemOfDeltaTCR.DeltaTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.DeltaTCR, rtd.DeltaTCRDigits);
                    var temperature = new Temperature(maxError, TemperatureUnit.Parse(data0Result.CalibrationPoint.Unit));
                    var tol = rtd.GetDeltaTCRTolerance(temperature);
                    TestItemOfDeltaTCR.UpToleranceOfDeltaTCR = tol.Upper.Value;
                    TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.UpToleranceOfDeltaTCR, rtd.DeltaTCRDigits);
                    TestItemOfDeltaTCR.DownToleranceOfDeltaTCR = tol.Lower.Value;
                    TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.DownToleranceOfDeltaTCR, rtd.DeltaTCRDigits);

                    // Both tolerance bounds are inclusive. A ΔTCR equal to either limit passes.
                    if (TestItemOfDeltaTCR.DownToleranceOfDeltaTCR <= TestItemOfDeltaTCR.DeltaTCR &&
                        TestItemOfDeltaTCR.DeltaTCR <= TestItemOfDeltaTCR.UpToleranceOfDeltaTCR)
                    {
                        TestItemOfDeltaTCR.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                    }
                    else
                    {
                        TestItemOfDeltaTCR.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                        noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_R_T_COEFFICIENT_UNQUALIFIED_MSG")));
                    }
                    // After a completed calculation the item is marked checked, whatever its
                    // result.
                    TestItemOfDeltaTCR.IsCheck = true;
                }
            }
        }

        private void CalculateUpperLimitPointError(StringBuilder noPassContentStringBuilder)
        {
            if (noPassContentStringBuilder == null) return;
            // Runs only after InitilizeTestItemOfUpperLimitPointError has enabled the item and
            // stored a point ID.
            if (!TestItemOfUpperLimitPointError.IsCheck || string.IsNullOrEmpty(UpperLimitPointInnerID)) return;
            if (SetPointDatas == null || SetPointDatas.Count == 0) return;
            var result = SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == UpperLimitPointInnerID);
            // A missing or uncalculable upper-limit point leaves the item InCalibration, not
            // UnPass, so JudgeCalculateResult keeps the whole item InCalibration.
            if (result == null || !result.Calculate())
            {
                TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UPPER_LIMIT_POINT_UNQUALIFIED"));
            }
            else
            {
                TestItemOfUpperLimitPointError.Error = result.MaxReadingError;
                TestItemOfUpperLimitPointError.ErrorStr = result.MaxReadingErrorStr;
                TestItemOfUpperLimitPointError.Tolerance = result.ToleranceOfMaxReadingError;
                // A null pass flag counts as a failure.
                if (result.IsReadingErrorPassed.HasValue && result.IsReadingErrorPassed.Value)
                {
                    TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UPPER_LIMIT_POINT_UNQUALIFIED_MSG"),
                        TestItemOfUpperLimitPointError.ErrorStr, TestItemOfUpperLimitPointError.Tolerance.BindingString,
                        (TestData as TemperatureTestData).SetPointUnitString));
                }
            }
        }

        /// <summary>
        /// True only when reading and hysteresis errors are Pass or NotCalibration, ΔTCR failed,
        /// and the upper-limit item has not been calculated. That is the case where
        /// JudgeCalculateResult can still pass the item once an upper-limit point passes. The
        /// data-difference item is not consulted.
        /// </summary>
        public bool IsNeedAddUpperLimitPointErrorTestItem()
        {
            bool ra = TestItemOfReadingError.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                TestItemOfReadingError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            bool rb = TestItemOfHysteresisError.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                TestItemOfHysteresisError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            return ra && rb && TestItemOfDeltaTCR.TestItemStatus == CalibrationRecordTestItemStatus.UnPass
                && TestItemOfUpperLimitPointError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }
    }
}
