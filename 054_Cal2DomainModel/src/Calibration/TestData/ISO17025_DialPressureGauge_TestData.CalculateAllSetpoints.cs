/*
 * Recomputes the final result for each set point of a dial pressure gauge calibration from the raw
 * reading rows, and returns the text that CalculateAllSetpointsError builds. When there is at
 * least one row and every row is valid, each row first computes its own errors, then tolerances
 * for the whole record are taken from the rows. Next, one final-result record per profile point is
 * reused or created and filled with averages, maximum errors, UUT values at the maximum error,
 * spread and pass flags. Tapping and hysteresis figures are filled only for test items not marked
 * NotCalibration. Otherwise the test item statuses fall back to InCalibration and the result
 * messages become "/".
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.Generic;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {
        #region Methods



        /// <summary>
        /// The returned string is empty whenever the data guard fails, because sb is then never
        /// replaced.
        /// </summary>
        public string CalculateAllSetpoints()
        {
            // Created on first use so that the lookups and Add calls in the per-point loop always
            // have a collection to work on.
            if (PressureDataFinalResult == null)
                PressureDataFinalResult = new ObservableCollection<DialPressureGaugeSetPointFinalResult>();
            var sb = new StringBuilder();
            var uutInfo = UUTInfo as PressureGaugeInfo;
            var correctionDistance = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P);
            var acclevel = (AccuracyGrades as DialAccuracyGradesSetting).GetAccuracyTolerance0_90(uutInfo.Accuracy.FSPercent, uutInfo);
            // All is true for an empty collection, so only the Count check sends a record with no
            // rows into the else branch.
            if (PressureData.Count > 0 && PressureData.All(spData => spData.ValidData()))
            {
                //计算差值
                foreach (var pData in PressureData)
                {
                    // Each row must fill its ReadingError, TappedChanges, HysteresisError and
                    // percent values here, before the aggregates below read them.
                    pData.Calculate();
                }
                //计算最大允许误差、扭转变化tg和滞后误差HC的最大允许误差值
                this.ToleranceOfReading = PressureDataCalculator.GetAbsMaxValue(PressureData.Select(pData => pData.ToleranceOfReading).ToList());
                // The hysteresis tolerance is the magnitude of the reading tolerance, and the
                // tapping tolerance is half of it, rounded to 8 decimals; for example a reading
                // tolerance of -0.16 gives 0.16 and 0.08.
                this.ToleranceOfHysteresisError = Math.Abs(this.ToleranceOfReading);
                this.ToleranceOfTappedChanges = Math.Round(this.ToleranceOfHysteresisError / 2, 8);
                //Stop Pin数据特别处理
                if (uutInfo.StopPin && uutInfo.Range.RangeType == PressureRangeType.Compound)
                    //Stop Pin时 测量压力为0的数据中的打印数据的前面不出现负号
                    PressureData.Where(t => t.CalibrationPoint.SetPoint == 0).All(t =>
                    {
                        // All is used only to visit the matching rows; the lambda returns true so
                        // that All never stops early and every zero set point row loses the first
                        // character of its string.
                        t.ToleranceOfReadingString = t.ToleranceOfReadingString.Substring(1);
                        return true;
                    });
                foreach (var point in Profile.Points)
                {
                    // Results are matched by SequenceNumber, so calling this method again updates
                    // the existing records instead of adding duplicates; a reused record is
                    // cleared first.
                    var result = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == point.SequenceNumber);
                    if (result == null)
                    {
                        result = new DialPressureGaugeSetPointFinalResult();
                        result.SetPoint = point.SetPoint;
                        PressureDataFinalResult.Add(result);
                    }
                    else
                        result.ClearTestData();
                    result.CalibrationPoint = point;
                    result.SequenceNumber = point.SequenceNumber;
                    //计算点平均值
                    double ascAverageValue = this.TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration ? PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscTappedValue) : (PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscTappedValue) + PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscNotTappedValue)) / 2;
                    // The ascending average on the line above uses only tapped readings when
                    // tapping is NotCalibration; otherwise it is the mean of the tapped and
                    // not-tapped averages, e.g. 1.02 and 1.00 give 1.01, before resolution
                    // rounding.
                    result.AscAverageValue = ascAverageValue.RoundDoubleDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    result.AscAcerageValueString = result.AscAverageValue.RoundDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);

                    // The descending average follows the same rule as the ascending one, using the
                    // descending readings.
                    double descAverageValue = this.TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration ? PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescTappedValue) : (PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescTappedValue) + PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescNotTappedValue)) / 2;
                    result.DescAverageValue = descAverageValue.RoundDoubleDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    result.DescAverageValueString = result.DescAverageValue.RoundDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);

                    // The overall average is built from the asc and desc averages after they were
                    // already rounded, and is then rounded again.
                    var acerageValue = (result.AscAverageValue + result.DescAverageValue) / 2;
                    result.AverageValue = acerageValue.RoundDoubleDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    result.AverageValueString = result.AverageValue.RoundDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    //计算点的最大误差及其百分比
                    result.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.ReadingError).ToList());
                    result.MaxReadingErrorString = DecimalDigitsRound.Round(result.MaxReadingError, ErrorDecimalDigits);
                    result.MaxReadingErrorPercent = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.ReadingErrorPercent).ToList());
                    // A point passes the reading check when the magnitude of its largest error is
                    // at most ToleranceOfReading.
                    result.IsReadingErrorPass = Math.Abs(result.MaxReadingError) <= ToleranceOfReading;
                    //计算最大误差时对应的UUT值
                    result.AscUUTValueAtMaxError = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber && pData.ReadingError == result.MaxReadingError).Select(pData => pData.AscNotTappedValue > pData.AscTappedValue ? pData.AscNotTappedValue : pData.AscTappedValue).FirstOrDefault();
                    // The row is found by exact equality with the maximum error; it gives the
                    // larger of its not-tapped and tapped values, and if no row matches,
                    // FirstOrDefault gives 0.
                    result.AscUUTValueAtMaxErrorString = result.AscUUTValueAtMaxError.RoundDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    result.DescUUTValueAtMaxError = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber && pData.ReadingError == result.MaxReadingError).Select(pData => pData.DescNotTappedValue > pData.DescTappedValue ? pData.DescNotTappedValue : pData.DescTappedValue).FirstOrDefault();
                    result.DescUUTValueAtMaxErrorString = result.DescUUTValueAtMaxError.RoundDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    // The combined UUT value is whichever of the ascending and descending values
                    // PressureDataCalculator.GetAbsMaxValue picks.
                    result.UUTValueAtMaxError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { result.AscUUTValueAtMaxError, result.DescUUTValueAtMaxError });
                    result.UUTValueAtMaxErrorString = result.UUTValueAtMaxError.RoundDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    //计算最大差异
                    var maxDifferenceList = new List<double>();
                    // All four readings of every row at this point go into one list, whose spread
                    // is max minus min; readings 9.98, 10.00, 10.03 and 10.01 give 0.05.
                    maxDifferenceList.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.AscNotTappedValue).ToList());
                    maxDifferenceList.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.AscTappedValue).ToList());
                    maxDifferenceList.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.DescNotTappedValue).ToList());
                    maxDifferenceList.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.DescTappedValue).ToList());
                    maxDifferenceList.RemoveAll(t => double.IsNaN(t));//如果存在NAN 就不计算最大差异数据
                    // The list is empty only when every reading was NaN, and then the spread is
                    // NaN with an empty string.
                    if (maxDifferenceList != null && maxDifferenceList.Count > 0)
                    {
                        result.MaxDifference = maxDifferenceList.Max() - maxDifferenceList.Min();
                        result.MaxDifferenceString = result.MaxDifference.RoundDataByResolution(uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    }
                    else
                    {
                        result.MaxDifference = double.NaN;
                        result.MaxDifferenceString = string.Empty;
                    }

                    //计算扭转变化指数及其百分比
                    if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // When tapping is NotCalibration these fields keep whatever a new or
                        // cleared record holds.
                        result.MaxTappingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.TappedChanges).ToList());
                        result.MaxTappingErrorString = DecimalDigitsRound.Round(result.MaxTappingError, ErrorDecimalDigits);
                        result.MaxTappedChangesPercent = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.TappedChangesPercent).ToList());
                        result.IsTappingErrorPass = Math.Abs(result.MaxTappingError) <= ToleranceOfTappedChanges;
                    }
                    //计算滞后误差及其百分比
                    if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // This takes the absolute maximum, as for the other errors, keeping the
                        // sign of the value with the largest magnitude.
                        result.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.HysteresisError).ToList());
                        result.MaxHysteresisErrorString = DecimalDigitsRound.Round(result.MaxHysteresisError, ErrorDecimalDigits);
                        result.MaxHysteresisErrorPercent = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.HysteresisErrorPercent).ToList());
                        // As with tapping, the hysteresis pass flag compares the magnitude against
                        // the tolerance derived from the reading tolerance.
                        result.IsHysteresisErrorPass = Math.Abs(result.MaxHysteresisError) <= ToleranceOfHysteresisError;
                    }
                    // Hysteresis and tapping count toward Passed only when those items are
                    // calibrated, so a skipped item never fails a point.
                    result.Passed = result.IsReadingErrorPass && (this.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration || result.IsHysteresisErrorPass) && (this.TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration || result.IsTappingErrorPass);
                }

                // Set points are rounded only after every final result has been filled from the
                // unrounded profile points.
                Profile.RoundSetPoint(PressureDataFinalResult.Select(t => t.CalibrationPoint), this);
                // The builder returned by CalculateAllSetpointsError becomes the text this method
                // returns.
                sb = CalculateAllSetpointsError();
            }
            else
            {
                // The reading error item is always reset, while the other two are reset only if
                // enabled, so a NotCalibration status is kept.
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                // The chained assignment sets all three result messages to "/".
                this.HysteresisErrorResultMessage = this.TappedChangesResultMessage = this.ReadingErrorResultMessage = "/";
            }
            // Either the summary text or an empty string is returned, depending on which branch
            // ran.
            return sb.ToString();
        }



        #endregion



    }
}
