/*
 * Extends the temperature indicator test data item with two checks on industrial RTD set-point
 * data: the deviation of the resistance temperature coefficient, taken from the 0 °C and 100 °C
 * points, and the reading error at a full-scale point. CalculateFinalError runs the base
 * calculation, then CalculateTCR, then CalculateUpperLimitPointError. Each check writes the status
 * of its own result item and appends a localized message to the shared builder when it fails.
 * JudgeCalculateResult then folds every non-null inner item into one status, letting a passing
 * full-scale check stand in for a failed coefficient. IsNeedAddUpperLimitPointErrorTestItem
 * detects that case, and InitilizeTestItemOfUpperLimitPointError enrolls the full-scale point
 * together with its set-point data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.RTD;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJG229_2010_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        /// <summary>
        /// Result item for the coefficient check; while it is null CalculateTCR does nothing and
        /// judging skips it.
        /// </summary>
        private DeltaTCRTestItem _TestItemOfDeltaTCR;

        /// <summary>
        /// Result item for the full-scale point; while it is null, both initialization and
        /// calculation of that check return at once.
        /// </summary>
        private TestResultItemWithError _TestItemOfUpperLimitPointError;

        /// <summary>
        /// InitilizeTestItemOfUpperLimitPointError builds this type through Activator with a
        /// (calibration point, test data) argument pair, so the type needs a constructor that
        /// matches.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(IndustrialRTDSetPointDataFinalResult); }
        }

        /// <summary>
        /// A new collection is built on every read, so adding to it has no effect; entries can be
        /// null, and readers filter those out.
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            //不含工业铂电阻的检条目（浴稳定性）
            get { return new ObservableCollection<TestResultItemBase> { TestItemOfReadingError, TestItemOfHysteresisError, TestItemOfDataDifference, TestItemOfDeltaTCR, TestItemOfUpperLimitPointError }; }          
        }

        public DeltaTCRTestItem TestItemOfDeltaTCR
        {
            get { return _TestItemOfDeltaTCR; }
            set { SetPropertyValue(ref _TestItemOfDeltaTCR, value, () => TestItemOfDeltaTCR); }
        }

        public TestResultItemWithError TestItemOfUpperLimitPointError
        {
            get { return _TestItemOfUpperLimitPointError; }
            set { SetPropertyValue(ref _TestItemOfUpperLimitPointError, value, () => TestItemOfUpperLimitPointError); }
        }

        /// <summary>
        /// Stays empty until InitilizeTestItemOfUpperLimitPointError accepts a point, and
        /// CalculateUpperLimitPointError skips while it is empty.
        /// </summary>
        private string _UpperLimitPointInnerID = string.Empty;

        /// <summary>
        /// 满量程的检定点InnerID
        /// </summary>
        public string UpperLimitPointInnerID
        {
            get { return _UpperLimitPointInnerID; }
            set { SetPropertyValue(ref _UpperLimitPointInnerID, value, "UpperLimitPointInnerID"); }
        }

        public JJG229_2010_IndicatorTestDataItem(Cal2.DomainModel.Calibration.TestData.TestDataBase testData) :base(testData)
        {
           
        }

        public void InitilizeTestItemOfUpperLimitPointError(string upperLimitPointInnerID)
        {
            // Enrolls the full-scale point only when it exists in the profile's points and the
            // profile configures it for this UUT; otherwise nothing changes.
            if (string.IsNullOrEmpty(upperLimitPointInnerID) || SetPointDatas == null || TestItemOfUpperLimitPointError == null)
                return;

            var croup = CalibrationItemProfile.Points.FirstOrDefault(t => t.InnerID == upperLimitPointInnerID);
            if (croup == null)
                return;

            if (!CalibrationItemProfile.SetPointConfigDicts[croup.InnerID].Contains(TestData.UUTInfo.UUTID))
                return;

            // The item is marked InCalibration and checked before the duplicate test, so calling
            // again for a point that already has set-point data still re-enrolls the item.
            TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfUpperLimitPointError.IsCheck = true;
            this.UpperLimitPointInnerID = upperLimitPointInnerID;

            // Set-point data for the point is created only once, so repeated calls add no
            // duplicates.
            if (SetPointDatas.Any(t => t.CalibrationPoint.InnerID == upperLimitPointInnerID))
                return;

            // If the created object is not a TemperatureDUTSetPointDataFinalResultBase, nothing is
            // added, but the collection is still re-sequenced.
            var temperatureDUTSetPointDataFinalResult = Activator.CreateInstance(this.SetPointDataReflectionType, new object[] { croup, TestData }) as TemperatureDUTSetPointDataFinalResultBase;
            if (temperatureDUTSetPointDataFinalResult != null)
                SetPointDatas.Add(temperatureDUTSetPointDataFinalResult);
            SequencingService.SetCollectionSequence<TemperatureDUTSetPointDataFinalResultBase>(SetPointDatas);     
            return;
        }

        /// <summary>
        /// The base calculation runs first, then the coefficient check, then the full-scale check,
        /// and all three append to the same builder.
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            base.CalculateFinalError(noPassContentStringBuilder);
            this.CalculateTCR(noPassContentStringBuilder);
            this.CalculateUpperLimitPointError(noPassContentStringBuilder);
        }

        protected override void JudgeCalculateResult()
        {
            // Null entries are ignored throughout; for example, ReadingError Pass and
            // HysteresisError NotCalibration with the other items null gives Pass.
            bool allPassed = InnerTestItem.Where(item => item != null).All(item => item.TestItemStatus == CalibrationRecordTestItemStatus.Pass || item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (allPassed)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                return;
            }

            // Any unfinished item holds the whole record InCalibration before the override rule
            // below is tried.
            bool isInCalibration = InnerTestItem.Where(item => item != null).Any(item => item.TestItemStatus == CalibrationRecordTestItemStatus.InCalibration);
            if (isInCalibration)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }
            
            // Override rule: items whose code is DeltaTCR must be UnPass, items whose code is
            // UpperLimitPointError must be Pass, and the rest must be Pass or NotCalibration. For
            // example, a failed coefficient with a passing full-scale point gives Pass.
            bool allPassedExceptThis = 
                InnerTestItem.Where(item => item != null).All
                (
                    item => 
                        item.CalibrationItemCode == "DeltaTCR" ? item.TestItemStatus == CalibrationRecordTestItemStatus.UnPass :
                        item.CalibrationItemCode == "UpperLimitPointError" ? item.TestItemStatus == CalibrationRecordTestItemStatus.Pass :
                        item.TestItemStatus == CalibrationRecordTestItemStatus.Pass || item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration
                );
            if (allPassedExceptThis)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                return;
            }
            
            TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
        }

        private void CalculateTCR(StringBuilder noPassContentStringBuilder)
        {
            if (TestItemOfDeltaTCR == null)
                return;

            // An unchecked item gets "---" placeholders and no status change.
            if (!TestItemOfDeltaTCR.IsCheck)
            {
                TestItemOfDeltaTCR.TCRStr = "---";
                TestItemOfDeltaTCR.NominalTCRStr = "---";
                TestItemOfDeltaTCR.DeltaTCRStr = "---";
                TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr = "---";
                TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr = "---";
                return;
            }

            if (noPassContentStringBuilder == null || SetPointDatas == null || SetPointDatas.Count == 0)
                return;

            // Reference points are matched to 0 and 100 within 1e-7, and only when their unit
            // parses as Celsius; FirstOrDefault takes the first match when there are several.
            var zeroDegreeSetPointData = SetPointDatas.FirstOrDefault(t => Math.Abs(t.CalibrationPoint.SetPoint - 0) < 1e-7 && TemperatureUnit.Parse(t.CalibrationPoint.Unit) == TemperatureUnit.C);
            var hundredDegreeSetPointData = SetPointDatas.FirstOrDefault(t => Math.Abs(t.CalibrationPoint.SetPoint - 100) < 1e-7 && TemperatureUnit.Parse(t.CalibrationPoint.Unit) == TemperatureUnit.C);

            // Both points must calculate successfully; otherwise no field beyond the checks above
            // is touched.
            if (zeroDegreeSetPointData == null || !zeroDegreeSetPointData.Calculate() || hundredDegreeSetPointData == null || !hundredDegreeSetPointData.Calculate())
            {
                return;
            }

            var uutInfo = TestData.UUTInfo as RTDInfo;

            List<double> zeroDegreeRTDSetPointDataFinalDataList = zeroDegreeSetPointData.Select<RTDSetPointData, double>(t => t.e);
            List<double> hundredDegreeRTDSetPointDataFinalDataList = hundredDegreeSetPointData.Select<RTDSetPointData, double>(t => t.e);
            if (zeroDegreeRTDSetPointDataFinalDataList.Count == 0 || hundredDegreeRTDSetPointDataFinalDataList.Count == 0)
                return;


            // Both values are arithmetic means of the e readings at each point.
            var zeroDegreeResistanceStandardDeviation = zeroDegreeRTDSetPointDataFinalDataList.Average();
            var hundredDegreeResistanceStandardDeviation = hundredDegreeRTDSetPointDataFinalDataList.Average();

            // The reading error at the 0 °C point, not at 100 °C, selects the coefficient
            // tolerance below.
            var absError = zeroDegreeSetPointData.MaxReadingError;

            // For example, means of 100.00 at 0 °C and 138.50 at 100 °C give (1.385 - 1) * 0.01 =
            // 0.00385; TCR keeps the unrounded value, and only the string is rounded.
            TestItemOfDeltaTCR.TCR = (hundredDegreeResistanceStandardDeviation / zeroDegreeResistanceStandardDeviation - 1) * 0.01;
            TestItemOfDeltaTCR.TCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.TCR, uutInfo.DeltaTCRDigits);

            TSensorConverterBase sensorConverter = uutInfo.GetConverter();
            if (sensorConverter == null)
                return;

            // Nominal coefficient from the sensor's own T-to-E conversion, rounded to the same
            // digits as the measured one.
            TestItemOfDeltaTCR.NominalTCR = DecimalDigitsRound.RoundDouble((sensorConverter.TtoE(100) / sensorConverter.TtoE(0) - 1) * 0.01, uutInfo.DeltaTCRDigits);
            TestItemOfDeltaTCR.NominalTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.NominalTCR, uutInfo.DeltaTCRDigits);

            // Unrounded measured TCR minus the rounded nominal value, with the result then rounded
            // to DeltaTCRDigits.
            TestItemOfDeltaTCR.DeltaTCR = DecimalDigitsRound.RoundDouble(TestItemOfDeltaTCR.TCR - TestItemOfDeltaTCR.NominalTCR, uutInfo.DeltaTCRDigits);
            TestItemOfDeltaTCR.DeltaTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.DeltaTCR, uutInfo.DeltaTCRDigits);

            var temperature = new Temperature(absError, TemperatureUnit.Parse(zeroDegreeSetPointData.CalibrationPoint.Unit));
            var temperatureRange = uutInfo.GetDeltaTCRTolerance(temperature);
            TestItemOfDeltaTCR.UpToleranceOfDeltaTCR = temperatureRange.Upper.Value;
            TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.UpToleranceOfDeltaTCR, uutInfo.DeltaTCRDigits);

            TestItemOfDeltaTCR.DownToleranceOfDeltaTCR = temperatureRange.Lower.Value;
            TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr = DecimalDigitsRound.Round(TestItemOfDeltaTCR.DownToleranceOfDeltaTCR, uutInfo.DeltaTCRDigits);

            // Bounds are inclusive: a deviation exactly equal to either tolerance passes.
            if (TestItemOfDeltaTCR.DownToleranceOfDeltaTCR <= TestItemOfDeltaTCR.DeltaTCR && TestItemOfDeltaTCR.DeltaTCR <= TestItemOfDeltaTCR.UpToleranceOfDeltaTCR)
            {
                TestItemOfDeltaTCR.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfDeltaTCR.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_R_T_COEFFICIENT_UNQUALIFIED_MSG")));
            }

            // Reached only when the whole calculation completes, since every earlier exit returns
            // first.
            TestItemOfDeltaTCR.IsCheck = true;
        }

        private void CalculateUpperLimitPointError(StringBuilder noPassContentStringBuilder)
        {
            // Silently skipped unless the item exists, is checked, and has a full-scale point
            // recorded.
            if (noPassContentStringBuilder == null || TestItemOfUpperLimitPointError == null)
                return;

            if (!TestItemOfUpperLimitPointError.IsCheck || string.IsNullOrEmpty(UpperLimitPointInnerID))
                return;
            
            if (SetPointDatas == null || SetPointDatas.Count == 0)
                return;

            TemperatureDUTSetPointDataFinalResultBase setPointDataFinalResult = SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == UpperLimitPointInnerID);
            // A missing or uncalculable full-scale point leaves the item InCalibration and still
            // appends a not-qualified message.
            if (setPointDataFinalResult == null || !setPointDataFinalResult.Calculate())
            {
                TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UPPER_LIMIT_POINT_UNQUALIFIED"));
                return;
            }

            // The full-scale result copies the set point's maximum reading error, its text and its
            // tolerance directly.
            TestItemOfUpperLimitPointError.Error = setPointDataFinalResult.MaxReadingError;
            TestItemOfUpperLimitPointError.ErrorStr = setPointDataFinalResult.MaxReadingErrorStr;
            TestItemOfUpperLimitPointError.Tolerance = setPointDataFinalResult.ToleranceOfMaxReadingError;
            
            // A null IsReadingErrorPassed counts as a failure, as does false.
            if (setPointDataFinalResult.IsReadingErrorPassed.HasValue && setPointDataFinalResult.IsReadingErrorPassed.Value)
            {
                TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfUpperLimitPointError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                // The message fills in the error text, the tolerance's BindingString and the test
                // data's set-point unit string, in that order.
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UPPER_LIMIT_POINT_UNQUALIFIED_MSG"), TestItemOfUpperLimitPointError.ErrorStr, TestItemOfUpperLimitPointError.Tolerance.BindingString, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).SetPointUnitString)); 
            }
        }

        /// <summary>
        /// True exactly when the reading and hysteresis items are Pass or NotCalibration, the
        /// coefficient has failed and the full-scale item is still NotCalibration, which is the
        /// case the override rule in JudgeCalculateResult can rescue.
        /// </summary>
        public bool IsNeedAddUpperLimitPointErrorTestItem()
        {
            bool readingErrorPassed = TestItemOfReadingError.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfReadingError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            bool hysteresisErrorPassed = TestItemOfHysteresisError.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfHysteresisError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;

            // Both the coefficient and full-scale items must be configured; if either is null the
            // result is false.
            return readingErrorPassed && hysteresisErrorPassed && TestItemOfDeltaTCR != null && TestItemOfUpperLimitPointError != null && TestItemOfDeltaTCR.TestItemStatus == CalibrationRecordTestItemStatus.UnPass && TestItemOfUpperLimitPointError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }
    }
}
