/*
 * Turns the raw round-trip pressure readings of a dial gauge into one final result per calibration
 * point of the profile, and then into the overall error verdict. Each reading row first computes
 * its own values. Then, for each profile point, the rows with the same sequence number are merged
 * into averages, maximum errors, the gauge values at the largest error and a maximum spread. Each
 * of these is judged against the tolerance for the lower or upper part of the range. Result
 * objects are kept across calls and matched by sequence number, so a recalculation refreshes them
 * in place. When the data is missing or invalid, the test items fall back to the in-calibration
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        public string CalculateAllSetpoints()
        {
            // 將外層的誤差值儲存起來
            if(PressureDataFinalResult== null) PressureDataFinalResult = new ObservableCollection<DialPressureGaugeSetPointFinalResult>();

            // Stays empty when the data is missing or invalid; otherwise it holds what
            // CalculateAllSetpointsError returns.
            string validataionResult = string.Empty;
            PressureGaugeInfo uut = UUTInfo as PressureGaugeInfo;

            // 重新計算容許差範圍
            CalculateToleranceOfPressureData();

            // Any row that fails its own check skips the whole calculation, not just that point.
            if (PressureData.Count > 0 && PressureData.All(spData => spData.ValidData()))
            {
                // When true, only the tapped readings feed the averages. The not-tapped readings
                // also count only when not-tapped errors are handled some way other than the
                // ascending/descending average and the tapped-changes item is being calibrated.
                bool isReadingAscTapped = (CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.UsedAscDescAvg) || TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration;

                foreach (RoundTripDialPressureGaugeSetPointData data in PressureData)
                {
                    // Each row must compute its own values first, because everything below reads
                    // their errors and values.
                    data.Calculate();
                }


                // At the zero setpoint of a vacuum or positive/negative gauge with a stop pin, the
                // tolerance applies in one direction only. The leading "±" is therefore dropped
                // from its display string. All is used only to run this change over every matching
                // row and always returns true.
                if (uut.StopPin && (uut.Range.RangeType == PressureRangeType.Vacuum || uut.Range.RangeType == PressureRangeType.PositiveNegativePressure))
                {
                    // 因為有0點, 所以要把容許差值減半
                    PressureData.Where(t => t.CalibrationPoint.SetPoint == 0).All(t =>
                    {
                        if (t.ToleranceOfReadingString.StartsWith("±"))
                            t.ToleranceOfReadingString = t.ToleranceOfReadingString.Substring(1);
                        return true;
                    });
                }

                foreach (CalibrationPointInfo point in this.Profile.Points)
                {

                    // Results are matched by sequence number, so repeated calls reuse the same
                    // objects instead of adding duplicates.
                    var result = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == point.SequenceNumber);

                    if (result == null)
                    {
                        result = new DialPressureGaugeSetPointFinalResult();
                        result.SetPoint = point.SetPoint;
                        PressureDataFinalResult.Add(result);
                    }
                    else
                    {
                        // A reused result is cleared so that values from the last calculation do
                        // not carry over into this one.
                        result.ClearTestData();
                    }

                    result.CalibrationPoint = point;
                    result.SequenceNumber = point.SequenceNumber;
                    List<RoundTripDialPressureGaugeSetPointData> setpoints = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).ToList();
                    // check point
                    if (this.IsVacuumDirectionCheckPoint(result.CalibrationPoint))
                    {
                        // A check point with no rows fails. Otherwise it passes only if every row
                        // passes the vacuum direction check.
                        result.Passed = setpoints.Count > 0 && setpoints.All(this.IsVacuumDirectionCheckPointPass);
                        if (setpoints.Count > 0)
                        {
                            double uutValue = this.GetVacuumDirectionCheckUUTValue(setpoints.First());
                            result.AscAverageValue = result.DescAverageValue = result.AverageValue = uutValue;
                            result.AscAcerageValueString = result.DescAverageValueString = result.AverageValueString = DecimalDigitsRound.RoundDataByResolution(uutValue, uut.Resolution, uut.EstimatedAccuracy);
                        }
                        // Check points have no error figures, so the errors are NaN with empty
                        // strings and each sub-verdict copies the overall verdict.
                        result.MaxReadingError = result.MaxHysteresisError = result.MaxTappingError = double.NaN;
                        result.MaxReadingErrorString = result.MaxHysteresisErrorString = result.MaxTappingErrorString = string.Empty;
                        result.IsReadingErrorPass = result.IsHysteresisErrorPass = result.IsTappingErrorPass = result.Passed.Value;
                        continue;
                    }

                    // upward

                    IEnumerable<double> ascValues = isReadingAscTapped ? setpoints.Select(pData => pData.AscTappedValue) :
                                                                     setpoints.SelectMany(pData => new List<double> { pData.AscTappedValue, pData.AscNotTappedValue });
                    // Example: with tapped-only averaging, two rows whose ascending tapped values
                    // are 1.02 and 1.04 give 1.03. With both readings, each row adds two values,
                    // so four values are averaged.
                    double ascValue = ascValues.Average();
                    result.AscAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(ascValue, uut.Resolution, uut.EstimatedAccuracy);
                    result.AscAcerageValueString = DecimalDigitsRound.RoundDataByResolution(result.AscAverageValue, uut.Resolution, uut.EstimatedAccuracy);

                    IEnumerable<double> descValues = isReadingAscTapped ? setpoints.Select(pData => pData.DescTappedValue) :
                                                                       setpoints.SelectMany(pData => new List<double> { pData.DescTappedValue, pData.DescNotTappedValue });
                    double descValue = descValues.Average();
                    result.DescAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(descValue, uut.Resolution, uut.EstimatedAccuracy);
                    result.DescAverageValueString = DecimalDigitsRound.RoundDataByResolution(result.DescAverageValue, uut.Resolution, uut.EstimatedAccuracy);
                    // The overall average uses the unrounded ascending and descending means, so
                    // rounding is applied only once.
                    result.AverageValue = DecimalDigitsRound.RoundDoubleDataByResolution((ascValue + descValue) / 2, uut.Resolution, uut.EstimatedAccuracy);
                    result.AverageValueString = DecimalDigitsRound.RoundDataByResolution(result.AverageValue, uut.Resolution, uut.EstimatedAccuracy);


                    result.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber)
                                                                                            .Select(pData => pData.ReadingError).ToList());

                    if (!double.IsNaN(result.MaxReadingError))
                        result.IsReadingErrorPass = Math.Abs(result.MaxReadingError) <= ((result.CalibrationPoint.SetPoint <= uut.Range.GetHigherPressure().P * 0.9) ? this.ToleranceOfReading0 : this.ToleranceOfReading90);

                    // Exact equality with the maximum picks the first row whose reading error
                    // produced the maximum, so its display string matches the chosen value.
                    RoundTripDialPressureGaugeSetPointData pData1 = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber
                                                                      && pData.ReadingError == result.MaxReadingError).FirstOrDefault();
                    result.MaxReadingErrorString = pData1.ReadingErrorString;


                    // The four readings of that row are sorted by absolute error, largest first.
                    // OrderByDescending is stable, so on a tie the earlier entry in this list
                    // wins.
                    var xlst = new[]{new {V = pData1.AscNotTappedValue,E = pData1.AscNotTappedReadingError, IsAsc = true , IsTapped = false}, 
                                    new {V = pData1.AscTappedValue,E = pData1.AscTappedReadingError, IsAsc = true , IsTapped = true}, 
                                    new {V = pData1.DescNotTappedValue,E = pData1.DescNotTappedReadingError, IsAsc = false , IsTapped = false}, 
                                    new {V = pData1.DescTappedValue,E = pData1.DescTappedReadingError, IsAsc = false , IsTapped = true}}.OrderByDescending(t => Math.Abs(t.E));

                    var tapitem = Profile as PressureCalibrationProfile;
                    // With tapping and tapped-error handling, each direction reports the reading
                    // with the larger error in that direction. Otherwise the tapped values are
                    // reported, and the overall value comes from the tapped reading with the
                    // larger error.
                    if (tapitem.IsTapping && CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.UsedTappedReadingError)
                    {
                        result.AscUUTValueAtMaxError = xlst.First(t => t.IsAsc).V;
                        result.DescUUTValueAtMaxError = xlst.First(t => !t.IsAsc).V;
                        result.UUTValueAtMaxError = xlst.First().V;
                    }
                    else
                    {
                        result.AscUUTValueAtMaxError = pData1.AscTappedValue;
                        result.DescUUTValueAtMaxError = pData1.DescTappedValue;
                        result.UUTValueAtMaxError = xlst.First(t => t.IsTapped).V;
                    }

                    result.AscUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(result.AscUUTValueAtMaxError, uut.Resolution, uut.EstimatedAccuracy);
                    result.DescUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(result.DescUUTValueAtMaxError, uut.Resolution, uut.EstimatedAccuracy);
                    result.UUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(result.UUTValueAtMaxError, uut.Resolution, uut.EstimatedAccuracy);


                    List<double> valuesDK = new List<double>();
                    valuesDK.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.AscTappedValue).ToList());
                    valuesDK.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.DescTappedValue).ToList());
                    // The not-tapped values are included here whenever the method is not
                    // UsedAscDescAvg. This condition does not depend on the tapped-changes item,
                    // unlike the one used for the averages.
                    if (CalculationMethodAboutNotTappedValue != CalculationMethodAboutNotTappedReadingError.UsedAscDescAvg)
                    {
                        valuesDK.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.AscNotTappedValue).ToList());
                        valuesDK.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.DescNotTappedValue).ToList());
                    }
                    // The spread of all collected values. Example: readings of 1.00, 1.03 and 0.99
                    // give 1.03 − 0.99 = 0.04 before rounding.
                    result.MaxDifference = DecimalDigitsRound.RoundDoubleDataByResolution(valuesDK.Max() - valuesDK.Min(), uut.Resolution, uut.EstimatedAccuracy);
                    result.MaxDifferenceString = DecimalDigitsRound.RoundDataByResolution(result.MaxDifference, uut.Resolution, uut.EstimatedAccuracy);

                    if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // The tapping change figure is only computed when that test item is
                        // calibrated. Otherwise its fields keep whatever ClearTestData or
                        // construction left.
                        result.MaxTappingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber)
                                                                       .Select(pData => pData.TappedChanges).ToList());
                        result.MaxTappingErrorString = DecimalDigitsRound.Round(result.MaxTappingError, ErrorDecimalDigits);
                        if (!double.IsNaN(result.MaxTappingError))
                            result.IsTappingErrorPass = Math.Abs(result.MaxTappingError) <= ((result.CalibrationPoint.SetPoint <= uut.Range.GetHigherPressure().P * 0.9) ? this.ToleranceOfTappedChanges0 : this.ToleranceOfTappedChanges90);
                    }

                    if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // Unlike the reading and tapping errors, this takes the plain maximum of
                        // the hysteresis errors, not the one with the largest absolute value.
                        result.MaxHysteresisError = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber)
                                                                                      .Max((pData) => pData.HysteresisError);

                        result.MaxHysteresisErrorString = DecimalDigitsRound.Round(result.MaxHysteresisError, ErrorDecimalDigits);
                        if (!double.IsNaN(result.MaxHysteresisError))
                            result.IsHysteresisErrorPass = Math.Abs(result.MaxHysteresisError) <= ((result.CalibrationPoint.SetPoint <= uut.Range.GetHigherPressure().P * 0.9) ? this.ToleranceOfHysteresisError0 : this.ToleranceOfHysteresisError90);
                    }

                    // A test item that is not calibrated cannot fail the point, so only the
                    // reading error and the enabled items decide the verdict.
                    result.Passed = result.IsReadingErrorPass &&
                                    (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration || result.IsHysteresisErrorPass) &&
                                    (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration || result.IsTappingErrorPass);
                }

                // Rounding of the setpoints runs only after every point has its result, and the
                // overall error evaluation comes last because it reads those results.
                this.Profile.RoundSetPoint(this.PressureDataFinalResult.Select(t => t.CalibrationPoint), this);
                validataionResult = this.CalculateAllSetpointsError();
            }
            else
            {
                // With no valid data, each test item that is calibrated goes back to the
                // in-calibration state, and every result message shows "/".
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                TappedChangesResultMessage = HysteresisErrorResultMessage = ReadingErrorResultMessage = "/";
            }
            return validataionResult;
        }
    }
}
