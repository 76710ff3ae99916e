/*
 * Computes per-set-point calibration results for dial pressure gauges and handles two kinds of
 * set-point data. For round-trip readings, reading, hysteresis and tapped-change errors are
 * compared with tolerances derived from the set point's own tolerance. For electric-contact
 * readings, switching deviations and the differential gap are checked against span-based limits.
 * CalculateSingleSetPoint writes its results back into the set-point object, falls back to
 * CalculateSingleSetPointAscData when only the ascending half is valid, and ends by refreshing the
 * overall pass flag. GetChartPointList later reads the stored ascending and descending errors to
 * build chart points in round-trip order, and FillOutNotTapppedDataWithTappedData copies tapped
 * readings into missing not-tapped ones when tapped changes are not tested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {
        /// <summary>
        /// Returns whether every acceptance check of the given set point passed, and stores errors,
        /// percentages, pass flags and a localized state on the set point. The type test is an
        /// exact match, so a subclass of either set-point type reaches neither branch. In that case
        /// the acceptance list stays empty, and All on an empty list gives true. A test item marked
        /// NotCalibration skips its check rather than failing it.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // The finally block makes SetIsCalibrationDataPass run on every exit, including the
            // early returns and any exception.
            try
            {
                // Each tested item adds one bool, and the set point passes only if all of them are
                // true.
                List<bool> acceptanceList = new List<bool>();
                if (spData.GetType() == typeof(RoundTripDialPressureGaugeSetPointData))
                {
                    // With reading error not tested, nothing is computed for this point and it
                    // counts as passed.
                    if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        return true;
                    }

                    PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;
                    var roundTripPressureGaugeSpData = spData as RoundTripDialPressureGaugeSetPointData;
                    // Tolerances are derived in a chain: hysteresis uses the magnitude of the
                    // reading tolerance and tapped changes use half of that, each rounded to 8
                    // places. For example, a tolerance of 0.25 gives hysteresis 0.25 and tapped
                    // changes 0.125.
                    roundTripPressureGaugeSpData.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
                    roundTripPressureGaugeSpData.ToleranceOfReadingString = "±" + roundTripPressureGaugeSpData.ToleranceOfReading;
                    roundTripPressureGaugeSpData.ToleranceOfHysteresisError = Math.Abs(roundTripPressureGaugeSpData.ToleranceOfReading);
                    roundTripPressureGaugeSpData.ToleranceOfHysteresisErrorString = roundTripPressureGaugeSpData.ToleranceOfHysteresisError.ToString();
                    roundTripPressureGaugeSpData.ToleranceOfTappedChanges = Math.Round(roundTripPressureGaugeSpData.ToleranceOfHysteresisError / 2.0, 8);
                    roundTripPressureGaugeSpData.ToleranceOfTappedChangesString = roundTripPressureGaugeSpData.ToleranceOfTappedChanges.ToString();

                    // Reference values belonging to the not-tapped readings; they are used both
                    // for the not-tapped errors and for correcting the tapped change.
                    double ascNotTappedRefValue = roundTripPressureGaugeSpData.GetAscNotTappedRefValue();
                    double descNotTappedRefValue = roundTripPressureGaugeSpData.GetDescNotTappedRefValue();

                    // Without a tapped-change test only the tapped reading matters. The reference
                    // is rounded to ReferenceDecimalDigits before subtracting, the difference is
                    // rounded to ErrorDecimalDigits, and the same value goes into the tapped,
                    // not-tapped and combined error of each direction.
                    if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        roundTripPressureGaugeSpData.AscTappedReadingError = roundTripPressureGaugeSpData.AscNotTappedReadingError =
                            roundTripPressureGaugeSpData.AscReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscTappedValue -
                            DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                        roundTripPressureGaugeSpData.DescTappedReadingError = roundTripPressureGaugeSpData.DescNotTappedReadingError =
                            roundTripPressureGaugeSpData.DescReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescTappedValue -
                            DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                    }
                    else
                    {   
                        // With tapped changes tested, each direction gets a not-tapped error
                        // against its own reference and a tapped error against the set-point
                        // reference. The combined direction error is whichever of the two
                        // PressureDataCalculator.GetAbsMaxValue picks.
                        roundTripPressureGaugeSpData.AscNotTappedReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscNotTappedValue -
                            DecimalDigitsRound.RoundDouble(ascNotTappedRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                        roundTripPressureGaugeSpData.AscTappedReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscTappedValue -
                            DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                        roundTripPressureGaugeSpData.AscReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(new List<double>{roundTripPressureGaugeSpData.AscNotTappedReadingError,
                            roundTripPressureGaugeSpData.AscTappedReadingError}), ErrorDecimalDigits);

                        roundTripPressureGaugeSpData.DescNotTappedReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescNotTappedValue -
                            DecimalDigitsRound.RoundDouble(descNotTappedRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                        roundTripPressureGaugeSpData.DescTappedReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescTappedValue -
                            DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                        roundTripPressureGaugeSpData.DescReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(new List<double>{roundTripPressureGaugeSpData.DescNotTappedReadingError,
                            roundTripPressureGaugeSpData.DescTappedReadingError}), ErrorDecimalDigits);
                    }

                    // The point's overall reading error is picked the same way from the ascending
                    // and descending errors.
                    roundTripPressureGaugeSpData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>{roundTripPressureGaugeSpData.AscReadingError,roundTripPressureGaugeSpData.DescReadingError});

                    // Percent values are relative to the gauge span, the absolute difference of
                    // the range ends. For example, an error of 0.02 on a 0 to 1.6 span gives 0.02
                    // / 1.6 * 100 = 1.25.
                    roundTripPressureGaugeSpData.AscReadingErrorPercent = roundTripPressureGaugeSpData.AscReadingError / Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P) * 100;
                    roundTripPressureGaugeSpData.DescReadingErrorPercent = roundTripPressureGaugeSpData.DescReadingError / Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P) * 100;
                    roundTripPressureGaugeSpData.ReadingErrorPercent = roundTripPressureGaugeSpData.ReadingError / Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P) * 100;

                    // The reading check compares the magnitude of the combined error with the
                    // rounded reading tolerance.
                    acceptanceList.Add(Math.Abs(roundTripPressureGaugeSpData.ReadingError) <= roundTripPressureGaugeSpData.ToleranceOfReading);

                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // Hysteresis is the ascending minus descending tapped reading, less the
                        // same difference of the rounded references, taken as a magnitude. For
                        // example, readings 1.002 and 0.998 with references 1.000 and 1.001 give
                        // |0.004 - (-0.001)| = 0.005.
                        roundTripPressureGaugeSpData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(roundTripPressureGaugeSpData.AscTappedValue - roundTripPressureGaugeSpData.DescTappedValue - 
                            (DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscRefValue, ReferenceDecimalDigits) - 
                            DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescRefValue, ReferenceDecimalDigits))), ErrorDecimalDigits);

                        roundTripPressureGaugeSpData.HysteresisErrorPercent = roundTripPressureGaugeSpData.HysteresisError / Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P) * 100;
                        acceptanceList.Add(roundTripPressureGaugeSpData.HysteresisError <= roundTripPressureGaugeSpData.ToleranceOfHysteresisError);
                    }

                    if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // The tapped change removes any shift of the reference between the
                        // not-tapped and tapped readings, so only the gauge's own movement on
                        // tapping remains.
                        double ascChangeRefErr = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscRefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(ascNotTappedRefValue, ReferenceDecimalDigits);
                        double descChangeRefErr = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescRefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(descNotTappedRefValue, ReferenceDecimalDigits);
                        roundTripPressureGaugeSpData.AscTappedChangeValue = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscTappedValue - roundTripPressureGaugeSpData.AscNotTappedValue - ascChangeRefErr, ErrorDecimalDigits);
                        roundTripPressureGaugeSpData.DescTappedChangeValue = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.DescTappedValue - roundTripPressureGaugeSpData.DescNotTappedValue - descChangeRefErr, ErrorDecimalDigits);
                        // The global setting makes both direction changes non-negative before the
                        // combined value is picked.
                        if (GlobalParam.Instance.EnableAbsoluteValueOfTappedChang)
                        {
                            roundTripPressureGaugeSpData.AscTappedChangeValue = Math.Abs(roundTripPressureGaugeSpData.AscTappedChangeValue);
                            roundTripPressureGaugeSpData.DescTappedChangeValue = Math.Abs(roundTripPressureGaugeSpData.DescTappedChangeValue);
                        }
                        roundTripPressureGaugeSpData.TappedChanges = PressureDataCalculator.GetAbsMaxValue(new List<double> { roundTripPressureGaugeSpData.AscTappedChangeValue, roundTripPressureGaugeSpData.DescTappedChangeValue });
                        roundTripPressureGaugeSpData.TappedChangesPercent = roundTripPressureGaugeSpData.TappedChanges / Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P) * 100;

                        acceptanceList.Add(Math.Abs(roundTripPressureGaugeSpData.TappedChanges) <= roundTripPressureGaugeSpData.ToleranceOfTappedChanges);
                    }
                    // Runs after this point's values have been written above, so it sees them.
                    CalculateAllSetpointsError();

                    // If the full round trip is not valid, the point is reported as failed without
                    // Passed being set. When the ascending half alone is valid, its ascending
                    // errors and percentage are recomputed by CalculateSingleSetPointAscData. The
                    // values written above stay on the object.
                    if (!ValidSingleSetPoint(spData))
                    {
                        if (ValidSingleSetPoint_Asc(spData))
                        {
                            CalculateSingleSetPointAscData(spData);
                        }
                        return false;
                    }

                    // Passed and the localized pass or fail text are set only when the point is
                    // valid.
                    roundTripPressureGaugeSpData.Passed = acceptanceList.All(b => b);
                    roundTripPressureGaugeSpData.CalibrationState = roundTripPressureGaugeSpData.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");

                    // Passes the gauge unit, the ascending reference and the reading tolerance for
                    // this point.
                    CalcReferenceAccuracy(spData, uutInfo.Range.Unit, roundTripPressureGaugeSpData.AscRefValue, roundTripPressureGaugeSpData.ToleranceOfReading);
                }
                else if (spData.GetType() == typeof(ElectricContactPressureGaugeSetPointData))
                {
                    // Electric-contact points are skipped as passed when their reading error is
                    // not tested. When invalid, they are rejected as failed before any value is
                    // computed.
                    if (TestItemOfElectricContactReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        return true;
                    }
                    if (!ValidSingleSetPoint(spData))
                    {
                        return false;
                    }

                    ElectricContactPressureGaugeInfo uutInfo = UUTInfo as ElectricContactPressureGaugeInfo;
                    ElectricContactPressureGaugeSetPointData ecSetpointData = spData as ElectricContactPressureGaugeSetPointData;

                    // Deviations are the switching value minus the nominal set point, rounded with
                    // RoundDouble45 to the reference digits, and the differential gap is the
                    // ascending minus the descending switching value. For example, switching at
                    // 1.03 rising and 0.98 falling around a set point of 1.0 gives deviations 0.03
                    // and -0.02 and a gap of 0.05.
                    ecSetpointData.AscSetPointDeviation = DecimalDigitsRound.RoundDouble45(ecSetpointData.AscSwitchingValue - ecSetpointData.CalibrationPoint.SetPoint, ReferenceDecimalDigits);
                    ecSetpointData.DescSetPointDeviation = DecimalDigitsRound.RoundDouble45(ecSetpointData.DescSwitchingValue - ecSetpointData.CalibrationPoint.SetPoint, ReferenceDecimalDigits);
                    // This pick is kept for the standard type and replaced below for
                    // OptimizedMagnetism gauges.
                    ecSetpointData.SetPointDeviation = PressureDataCalculator.GetAbsMaxValue(new List<double>{ecSetpointData.AscSetPointDeviation, ecSetpointData.DescSetPointDeviation});

                    ecSetpointData.DifferentialGap = DecimalDigitsRound.RoundDouble45(ecSetpointData.AscSwitchingValue - ecSetpointData.DescSwitchingValue, ReferenceDecimalDigits);

                    var range = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P);
                    // OptimizedMagnetism gauges use percent-of-span limits, defaulting to 3.5 for
                    // the gap and to a band of 0.5 to 4 for the set-point deviation, unless the
                    // profile supplies its own.
                    if (uutInfo.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                    {
                        double toleranceOfSwitch = 3.5;
                        double toleranceOfSetPointLrv = 0.5;
                        double toleranceOfSetPointUrv = 4;
                        if (Profile != null && Profile is ElectricContactPressureGaugeCalibrationProfile)
                        {
                            var prof = Profile as ElectricContactPressureGaugeCalibrationProfile;
                            // A missing tolerance block is created on the profile itself, so the
                            // profile is changed and the new block's values are used.
                            if (prof.ToleranceInfo == null)
                                prof.ToleranceInfo = new ElectricContactPressureGaugeToleranceInfo();
                            toleranceOfSwitch = prof.ToleranceInfo.ToleranceOfSwitch;
                            // Band ends are taken as magnitudes; the gap limit keeps its sign and
                            // is made absolute only in the comparison.
                            toleranceOfSetPointLrv = Math.Abs(prof.ToleranceInfo.ToleranceOfSetPointLrv);
                            toleranceOfSetPointUrv = Math.Abs(prof.ToleranceInfo.ToleranceOfSetPointUrv);
                        }

                        // With a 1.6 span and the defaults, this gives low 0.008, high 0.064, a
                        // gap limit of 0.056 and a band center of 0.036.
                        double lowValue = range * toleranceOfSetPointLrv * 0.01;
                        double highValue = range * toleranceOfSetPointUrv * 0.01;
                        double tDeviation = range * toleranceOfSwitch * 0.01;
                        double valueCenter = (highValue + lowValue) / 2;
                        // Each direction's distance to the nearer of plus or minus the band center
                        // is found. The reported deviation comes from the direction farther from
                        // its center, and a tie reports the descending one. For example, with
                        // center 0.036, deviations 0.03 and -0.02 lie 0.006 and 0.016 away, so
                        // -0.02 is reported.
                        double vminDeviation = Math.Min(Math.Abs(ecSetpointData.AscSetPointDeviation - valueCenter), Math.Abs(ecSetpointData.AscSetPointDeviation + valueCenter));
                        double mminDeviation = Math.Min(Math.Abs(ecSetpointData.DescSetPointDeviation - valueCenter), Math.Abs(ecSetpointData.DescSetPointDeviation + valueCenter));
                        ecSetpointData.SetPointDeviation = vminDeviation > mminDeviation ? ecSetpointData.AscSetPointDeviation : ecSetpointData.DescSetPointDeviation;

                        // Both deviations must lie, by magnitude, inside the band from low to
                        // high, so a deviation below low fails just as one above high.
                        bool itemOneValue = Math.Abs(ecSetpointData.AscSetPointDeviation) <= highValue && Math.Abs(ecSetpointData.AscSetPointDeviation) >= lowValue &&
                            Math.Abs(ecSetpointData.DescSetPointDeviation) <= highValue && Math.Abs(ecSetpointData.DescSetPointDeviation) >= lowValue;
                        bool itemTwoValue = Math.Abs(ecSetpointData.DifferentialGap) <= Math.Abs(tDeviation);
                        ecSetpointData.IsSetPointErrorPass = itemOneValue;
                        acceptanceList.Add(itemOneValue);
                        ecSetpointData.IsDifferentialGapPass = itemTwoValue;
                        acceptanceList.Add(itemTwoValue);
                    }
                    else
                    {
                        // Other gauge types use one tolerance of FSPercent of the span for both
                        // the combined deviation and the gap; for example, a 1.6 span at 1.6
                        // percent gives 0.0256.
                        double tolerance = range * uutInfo.Accuracy.FSPercent * 0.01;
                        ecSetpointData.IsSetPointErrorPass = Math.Abs(ecSetpointData.SetPointDeviation) <= tolerance;
                        acceptanceList.Add(ecSetpointData.IsSetPointErrorPass);

                        ecSetpointData.IsDifferentialGapPass = Math.Abs(ecSetpointData.DifferentialGap) <= Math.Abs(tolerance);
                        acceptanceList.Add(ecSetpointData.IsDifferentialGapPass);
                    }

                    ecSetpointData.Passed = acceptanceList.All(b => b);
                    ecSetpointData.CalibrationState = ecSetpointData.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
                }

                // Electric-contact points that pass neither early return end here; for round-trip
                // points this repeats the Passed result.
                return acceptanceList.All(b => b);
            }
            finally
            {
                SetIsCalibrationDataPass();
            }
        }
        /// <summary>
        /// Fills only the ascending errors and percentage of a round-trip point whose ascending
        /// data is valid, using the same rounding and tapped-change rules as
        /// CalculateSingleSetPoint. It does nothing when the ascending half is not valid, when the
        /// gauge info is not a PressureGaugeInfo, or when the point is not round-trip data.
        /// Tolerances are not touched here.
        /// </summary>
        public void CalculateSingleSetPointAscData(SetPointDataBase spData)
        {
            if (!ValidSingleSetPoint_Asc(spData)) return;
            PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;
            var roundTripPressureGaugeSpData = spData as RoundTripDialPressureGaugeSetPointData;
            if (uutInfo != null && roundTripPressureGaugeSpData != null)
            {
                if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
                {
                    double tapItemErr = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscTappedValue -
                        DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                    roundTripPressureGaugeSpData.AscTappedReadingError = roundTripPressureGaugeSpData.AscNotTappedReadingError = roundTripPressureGaugeSpData.AscReadingError = tapItemErr;
                }
                else
                {
                    double ascNotTappedRefValue = roundTripPressureGaugeSpData.GetAscNotTappedRefValue();
                    roundTripPressureGaugeSpData.AscNotTappedReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscNotTappedValue -
                        DecimalDigitsRound.RoundDouble(ascNotTappedRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                    roundTripPressureGaugeSpData.AscTappedReadingError = DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscTappedValue -
                        DecimalDigitsRound.RoundDouble(roundTripPressureGaugeSpData.AscRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
                    roundTripPressureGaugeSpData.AscReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(new List<double>{roundTripPressureGaugeSpData.AscNotTappedReadingError,
                        roundTripPressureGaugeSpData.AscTappedReadingError}), ErrorDecimalDigits);
                }
                // Percent of the gauge span, computed as in CalculateSingleSetPoint.
                roundTripPressureGaugeSpData.AscReadingErrorPercent = roundTripPressureGaugeSpData.AscReadingError / Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P) * 100;
            }
        }

        /// <summary>
        /// Get Chart List
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(ISO17025_DialPressureGauge_TestData testData)
        {
            // Null test data or null pressure data give an empty collection.
            ObservableCollection<ChartPoint> chartPoints = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.PressureData != null)
            {
                // Ascending points come first, one per sequence number from 1 through the
                // profile's point count. Only entries flagged as valid ascending data count, and a
                // null flag is treated as not valid.
                for (int i = 1; i <= testData.Profile.Points.Count; i++)
                {
                    var pData = testData.PressureData.Where(t => (t.SequenceNumber == i) && (t.IsAscValidData ?? false)).ToList();
                    if (pData != null && pData.Count > 0)
                    {
                        var newChartPoint = new ChartPoint();
                        // Set point and tolerance come from the first matching entry, while the
                        // error and percent are each picked across all entries with that sequence
                        // number.
                        newChartPoint.SetPoint = pData[0].CalibrationPoint.SetPoint;
                        newChartPoint.Error = PressureDataCalculator.GetAbsMaxValue(pData.Select(pData0 => pData0.AscReadingError).ToList());
                        newChartPoint.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(pData.Select(pData0 => pData0.AscReadingErrorPercent).ToList());
                        newChartPoint.Tolerance = pData[0].ToleranceOfReading;
                        newChartPoint.DecimalDigits = testData.UUTDecimalDigits;

                        // On the ascending pass, only a symmetric profile's negative set points
                        // are drawn on the down stroke.
                        if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && newChartPoint.SetPoint < 0)
                            newChartPoint.Stroke = Stroke.Down;
                        else
                            newChartPoint.Stroke = Stroke.Up;

                        chartPoints.Add(newChartPoint);
                    }
                }
                // Descending points are added only for symmetric and round-trip profiles. They
                // walk sequence numbers from the final-result count back to 1, so the chart
                // returns along the points in reverse, and they use the IsValidData flag and the
                // descending errors.
                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                {
                    for (int i = testData.PressureDataFinalResult.Count; i > 0; i--)
                    {
                        var pData = testData.PressureData.Where(t => (t.SequenceNumber == i) && (t.IsValidData ?? false)).ToList();
                        if (pData != null && pData.Count > 0)
                        {
                            var newChartPoint = new ChartPoint();
                            newChartPoint.SetPoint = pData[0].CalibrationPoint.SetPoint;
                            newChartPoint.Error = PressureDataCalculator.GetAbsMaxValue(pData.Select(pData0 => pData0.DescReadingError).ToList());
                            newChartPoint.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(pData.Select(pData0 => pData0.DescReadingErrorPercent).ToList());
                            newChartPoint.Tolerance = pData[0].ToleranceOfReading;
                            newChartPoint.DecimalDigits = testData.UUTDecimalDigits;

                            // On the descending pass the strokes mirror the ascending pass:
                            // non-negative set points go on the down stroke and negative ones on
                            // the up stroke.
                            if (newChartPoint.SetPoint >= 0)
                                newChartPoint.Stroke = Stroke.Down;
                            else
                                newChartPoint.Stroke = Stroke.Up;
                            chartPoints.Add(newChartPoint);
                        }
                    }
                }
            }
            return chartPoints;
        }

        /// <summary>
        /// 当非带值点填充数据时，调用该方法，将带值点的数据当成非带值点数据
        /// </summary>
        public void FillOutNotTapppedDataWithTappedData()
        {
            // Acts only when tapped changes are not tested. A not-tapped value counts as missing
            // only when it is NaN, and values already present are kept.
            if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
            {
                foreach (var item in PressureData)
                {
                    if (double.IsNaN(item.AscNotTappedValue))
                    {
                        item.AscNotTappedValue = item.AscTappedValue;
                    }
                    if (double.IsNaN(item.DescNotTappedValue))
                    {
                        item.DescNotTappedValue = item.DescTappedValue;
                    }
                }
            }
        }
    }
}
