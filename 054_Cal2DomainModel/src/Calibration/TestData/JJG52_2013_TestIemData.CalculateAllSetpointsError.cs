/*
 * Grades a pressure gauge calibration record against its tolerances for three items: reading
 * error, hysteresis and tap change. For each item it splits the non-vacuum set points into a lower
 * and an upper part of the range, takes the largest error in each part, picks one of the two to
 * report, and marks the item Pass or UnPass. CalculateToleranceOfPressureData must run first,
 * because every choice compares against the tolerances it fills in. Each item's status comes from
 * the per-point IsReadingPass, IsHysteresisPass and IsTappedChangePass flags. The chosen maximum
 * and tolerance feed the result messages and the overall Is...Pass flags at the end. The failure
 * texts are gathered in one StringBuilder and returned together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 计量术语 压力表和真空表检定规程 JJG 52—2013 
    /// </summary>
    public partial class JJG52_2013_TestIemData:TestDataBase
    {
         /// <summary>
         /// Evaluates the reading, hysteresis and tap-change errors of every recorded set point and
         /// sets each test item to Pass or UnPass. Returns one failure line per failing item, or an
         /// empty string when all evaluated items pass.
         /// </summary>
         public string CalculateAllSetpointsError()
        {
            // Collects the localized failure lines. The reading, hysteresis and tap-change blocks
            // each append at most one line, so the returned text holds zero to three lines.
            var strbr = new StringBuilder();

            // Vacuum direction check points are left out of every maximum and pass check below. A
            // null PressureData is treated as an empty list, so the queries below only ever see an
            // empty set and never a null.
            var sortedPressureData =
                (PressureData ?? new ObservableCollection<RoundTripDialPressureGaugeSetPointData>()).Where(
                    spData => !IsVacuumDirectionCheckPoint(spData)).ToList();
            // pGauge is dereferenced without a check, so UUTInfo must be a PressureGaugeInfo here.
            var pGauge = UUTInfo as PressureGaugeInfo;
            // Tolerances are computed first because the range selection below compares each
            // maximum with ToleranceOfReading0/90 and the hysteresis and tap-change tolerances.
            CalculateToleranceOfPressureData();
            // These flags are set by GetAbsMaxValue through ref. They then decide whether the
            // symbol handlers for the lower and upper range are switched on.
            bool isExistRange0For0 = false;
            // The 90% override block below passes these same flags to GetAbsMaxValue again. The
            // handlers therefore see whatever the later calls leave in them, not only the result
            // of the default split.
            bool isExistRange0For90 = false;

            #region MaxReadingError0 and MaxReadingError90

            // The points are split at 90% of the full scale. For example, with a 0 to 1.6 range
            // the boundary is 1.44. Points at or below 1.44 form the lower range (suffix 0) and
            // points above it form the upper range (suffix 90). Every pass below takes both the
            // ascending and the descending error of each point.
            if (pGauge.Range.RangeType == PressureRangeType.Positive)
            {
                // Holds the ascending errors of the lower-range points followed by their
                // descending errors, so each point adds two values and one maximum covers both
                // directions. If RangeType is none of the three handled values, none of these
                // maxima are recomputed and they keep their earlier values.
                var list = new List<double>();
                
                // This Where is deferred and is enumerated once by each Select below, so
                // GetHigherPressure is called again for every point in each pass. Both sides are
                // converted to decimal before comparing. The double-to-decimal conversion keeps
                // about 15 significant digits, so 1.6*0.9 compares equal to a set point of 1.44
                // instead of differing in the last bit.
                var ascRange0PressureData =
                    sortedPressureData.Where(
                        spdData =>
                        (decimal)spdData.CalibrationPoint.SetPoint <=
                        (decimal) (pGauge.Range.GetHigherPressure().P*0.9));
                // ToList copies the projected values, so the list no longer depends on the
                // deferred query.
                list.AddRange(ascRange0PressureData.Select(spdData => spdData.AscReadingError).ToList());
                list.AddRange(ascRange0PressureData.Select(spdData => spdData.DescReadingError).ToList());
                // One maximum is taken over both directions together. For example, two points with
                // ascending errors 0.01 and -0.03 and descending errors 0.02 and 0.00 give a list
                // of four values, and MaxReadingError0 is drawn from all four.
                MaxReadingError0 = PressureDataCalculator.GetAbsMaxValue(list, ref isExistRange0For0);


                // A separate list keeps upper-range errors out of the lower-range maximum.
                var tempList = new List<double>();
                
                // Everything above 90% of the higher pressure belongs here. With a 0 to 1.6 range,
                // a point at 1.5 lands in this list and a point at 1.0 stays in the lower one.
                var ascRange90PressureData =
                    sortedPressureData.Where(
                        spdData =>
                        spdData.CalibrationPoint.SetPoint >
                        pGauge.Range.GetHigherPressure().P*0.9);
                // Both directions are pooled here too, in the same ascending-then-descending order
                // as the lower range.
                tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.AscReadingError).ToList());
                tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.DescReadingError).ToList());
                // The second flag lets the upper range switch on its own symbol handler
                // independently of the lower range.
                MaxReadingError90 = PressureDataCalculator.GetAbsMaxValue(tempList, ref isExistRange0For90);
            }
            else if (pGauge.Range.RangeType == PressureRangeType.Negative)
            {
                // For a negative range the full scale is the lower pressure, so every comparison
                // is mirrored.
                var list = new List<double>();
                // With a -0.1 to 0 range the boundary is -0.09. Points from -0.09 up to 0 form the
                // lower range and points below -0.09 form the upper range.
                var ascRange0PressureData =
                    sortedPressureData.Where(
                        spdData =>
                        (decimal)spdData.CalibrationPoint.SetPoint >=
                        (decimal) (pGauge.Range.GetLowerPressure().P*0.9));
                list.AddRange(ascRange0PressureData.Select(spdData => spdData.AscReadingError).ToList());
                list.AddRange(ascRange0PressureData.Select(spdData => spdData.DescReadingError).ToList());
                // Same call pattern as the positive branch: the lower-range result and its own
                // flag.
                MaxReadingError0 = PressureDataCalculator.GetAbsMaxValue(list, ref isExistRange0For0);

                var tempList = new List<double>();
                // Points strictly below the boundary, nearer the negative full scale, form the
                // upper range here.
                var ascRange90PressureData =
                    sortedPressureData.Where(
                        spdData =>
                        (decimal)spdData.CalibrationPoint.SetPoint <
                        (decimal) (pGauge.Range.GetLowerPressure().P*0.9));
                tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.AscReadingError).ToList());
                tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.DescReadingError).ToList());
                MaxReadingError90 = PressureDataCalculator.GetAbsMaxValue(tempList, ref isExistRange0For90);
            }
            else if (pGauge.Range.RangeType == PressureRangeType.Both)
            {
                // For a range spanning both signs, the lower range is the band between 90% of each
                // end.
                var list = new List<double>();
                // With a -0.1 to 0.6 range the band runs from -0.09 to 0.54, with both ends
                // included.
                var ascRange0PressureData =
                    sortedPressureData.Where(
                        spdData =>
                        (decimal)spdData.CalibrationPoint.SetPoint <=
                        (decimal) (pGauge.Range.GetHigherPressure().P*0.9) &&
                        (decimal)spdData.CalibrationPoint.SetPoint >=
                        (decimal) (pGauge.Range.GetLowerPressure().P*0.9));
                list.AddRange(ascRange0PressureData.Select(spdData => spdData.AscReadingError).ToList());
                list.AddRange(ascRange0PressureData.Select(spdData => spdData.DescReadingError).ToList());
                MaxReadingError0 = PressureDataCalculator.GetAbsMaxValue(list, ref isExistRange0For0);

                var tempList = new List<double>();
                
                // A point beyond 90% at either end counts as upper range. In the -0.1 to 0.6
                // example, both 0.58 and -0.095 land here.
                var ascRange90PressureData =
                    sortedPressureData.Where(
                        spdData =>
                        (decimal)spdData.CalibrationPoint.SetPoint >
                        (decimal) (pGauge.Range.GetHigherPressure().P*0.9) ||
                        (decimal)spdData.CalibrationPoint.SetPoint <
                        (decimal) (pGauge.Range.GetLowerPressure().P*0.9));
                tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.AscReadingError).ToList());
                tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.DescReadingError).ToList());
                // The upper-range maximum mixes points from both ends, so its sign shows which end
                // had the larger error.
                MaxReadingError90 = PressureDataCalculator.GetAbsMaxValue(tempList, ref isExistRange0For90);
            }

            // This setting only moves the exact 90% point into the upper range. It recomputes and
            // overwrites the values set just above, so this block must stay after the default
            // split. For example, with a 0 to 1.6 range, a point at 1.44 moves from
            // MaxReadingError0 into MaxReadingError90.
            if (GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent)
            {
                // Compared with the default split, only the edge changes: the lower-range test
                // becomes strict and the upper-range test becomes inclusive.
                if (pGauge.Range.RangeType == PressureRangeType.Positive)
                {
                    var list = new List<double>();
                    var ascRange0PressureData =
                        sortedPressureData.Where(
                            spdData =>
                            (decimal)spdData.CalibrationPoint.SetPoint <
                            (decimal)(pGauge.Range.GetHigherPressure().P * 0.9));
                    list.AddRange(ascRange0PressureData.Select(spdData => spdData.AscReadingError).ToList());
                    list.AddRange(ascRange0PressureData.Select(spdData => spdData.DescReadingError).ToList());
                    // Overwrites the default-split value, and the same ref flag is passed again.
                    MaxReadingError0 = PressureDataCalculator.GetAbsMaxValue(list, ref isExistRange0For0);

                    var tempList = new List<double>();
                    var ascRange90PressureData =
                        sortedPressureData.Where(
                            spdData =>
                            spdData.CalibrationPoint.SetPoint >=
                            pGauge.Range.GetHigherPressure().P * 0.9);
                    tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.AscReadingError).ToList());
                    tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.DescReadingError).ToList());
                    MaxReadingError90 = PressureDataCalculator.GetAbsMaxValue(tempList, ref isExistRange0For90);
                }
                else if (pGauge.Range.RangeType == PressureRangeType.Negative)
                {
                    // The same swap applies to the negative range. The lower range keeps only
                    // points strictly above 90% of the lower pressure, and the point exactly at it
                    // joins the upper range.
                    var list = new List<double>();
                    var ascRange0PressureData =
                        sortedPressureData.Where(
                            spdData =>
                            (decimal)spdData.CalibrationPoint.SetPoint >
                            (decimal)(pGauge.Range.GetLowerPressure().P * 0.9));
                    list.AddRange(ascRange0PressureData.Select(spdData => spdData.AscReadingError).ToList());
                    list.AddRange(ascRange0PressureData.Select(spdData => spdData.DescReadingError).ToList());
                    // Replaces the negative-range lower maximum computed in the default block.
                    MaxReadingError0 = PressureDataCalculator.GetAbsMaxValue(list, ref isExistRange0For0);

                    var tempList = new List<double>();
                    var ascRange90PressureData =
                        sortedPressureData.Where(
                            spdData =>
                            (decimal)spdData.CalibrationPoint.SetPoint <=
                            (decimal) (pGauge.Range.GetLowerPressure().P*0.9));
                    tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.AscReadingError).ToList());
                    tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.DescReadingError).ToList());
                    MaxReadingError90 = PressureDataCalculator.GetAbsMaxValue(tempList, ref isExistRange0For90);
                }
                else if (pGauge.Range.RangeType == PressureRangeType.Both)
                {
                    // Both band edges become strict. With a -0.1 to 0.6 range, the points at -0.09
                    // and 0.54 move to the upper range.
                    var list = new List<double>();
                    var ascRange0PressureData =
                        sortedPressureData.Where(
                            spdData =>
                            (decimal)spdData.CalibrationPoint.SetPoint <
                            (decimal) (pGauge.Range.GetHigherPressure().P*0.9) &&
                            (decimal)spdData.CalibrationPoint.SetPoint >
                            (decimal) (pGauge.Range.GetLowerPressure().P*0.9));
                    list.AddRange(ascRange0PressureData.Select(spdData => spdData.AscReadingError).ToList());
                    list.AddRange(ascRange0PressureData.Select(spdData => spdData.DescReadingError).ToList());
                    MaxReadingError0 = PressureDataCalculator.GetAbsMaxValue(list, ref isExistRange0For0);

                    var tempList = new List<double>();
                    // The upper range now includes both 90% points, since either edge is matched
                    // with an inclusive test.
                    var ascRange90PressureData =
                        sortedPressureData.Where(
                            spdData =>
                            (decimal)spdData.CalibrationPoint.SetPoint >=
                            (decimal) (pGauge.Range.GetHigherPressure().P*0.9) ||
                            (decimal)spdData.CalibrationPoint.SetPoint <=
                            (decimal) (pGauge.Range.GetLowerPressure().P*0.9));
                    tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.AscReadingError).ToList());
                    tempList.AddRange(ascRange90PressureData.Select(spdData => spdData.DescReadingError).ToList());
                    MaxReadingError90 = PressureDataCalculator.GetAbsMaxValue(tempList, ref isExistRange0For90);
                }
            }
            // The symbol handlers are switched on only when GetAbsMaxValue reported its condition
            // through the ref flag.
            if (isExistRange0For0)
            {
                // These handlers belong to the two range maxima. The handler for the reported
                // MaxReadingError is switched on separately below, from the flag of whichever
                // range ends up reported.
                MaxReadingError0SymbolHandler.IsAvailable = true;
                MaxReadingError0SymbolHandler.ProcessIfIsAvailable();
            }
            if (isExistRange0For90)
            {
                // Independent of the lower-range handler, so both can be switched on in the same
                // run.
                MaxReadingError90SymbolHandler.IsAvailable = true;
                MaxReadingError90SymbolHandler.ProcessIfIsAvailable();
            }
            // Method1 reports only the lower-range result. With this method the upper range never
            // affects the reported maximum or the pass check below.
            if (CalculationMethodOfDiffRange == CalculationMethodOfDifferentRanges.Method1)
            {
                // In every branch of this selection, MaxReadingError and ToleranceOfReading are
                // assigned together from the same range.
                MaxReadingError = MaxReadingError0;
                ToleranceOfReading = ToleranceOfReading0;
                if (isExistRange0For0)
                {
                    // Only the lower-range flag matters here, matching the range that Method1
                    // reports.
                    MaxReadingErrorSymbolHandler.IsAvailable = true;
                    MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                }
            }
            else
            {
                // When the upper range has the larger magnitude, it is normally the one reported.
                // The exception is when the lower range fails and the upper passes; then the
                // failing lower-range value is shown, so the reported maximum matches the failure.
                if (Math.Abs(MaxReadingError90) > Math.Abs(MaxReadingError0))
                {
                    // For example, take MaxReadingError0 = 0.03 against ToleranceOfReading0 =
                    // 0.025, and MaxReadingError90 = -0.04 against ToleranceOfReading90 = 0.05.
                    // The upper magnitude is larger but only the lower range fails, so 0.03 and
                    // 0.025 are reported.
                    bool isError0Pass = Math.Abs(MaxReadingError0) <= ToleranceOfReading0;
                    bool isError90Pass = Math.Abs(MaxReadingError90) <= ToleranceOfReading90;

                    if (!isError0Pass && isError90Pass)
                    {
                        MaxReadingError = MaxReadingError0;
                        ToleranceOfReading = ToleranceOfReading0;
                        if (isExistRange0For0)
                        {
                            // The flag checked follows the reported range, here the lower one.
                            MaxReadingErrorSymbolHandler.IsAvailable = true;
                            MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                        }
                    }
                    else
                    {
                        // Reached when both ranges pass, both fail, or only the upper fails. In
                        // each case the larger upper-range value is reported with its own
                        // tolerance.
                        MaxReadingError = MaxReadingError90;
                        ToleranceOfReading = ToleranceOfReading90;
                        if (isExistRange0For90)
                        {
                            // The upper-range flag is used because the upper range is the one
                            // reported.
                            MaxReadingErrorSymbolHandler.IsAvailable = true;
                            MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                        }
                    }
                }
                else if (Math.Abs(MaxReadingError90) < Math.Abs(MaxReadingError0))
                {
                    // The lower range has the larger magnitude and is reported without a pass
                    // check.
                    MaxReadingError = MaxReadingError0;
                    ToleranceOfReading = ToleranceOfReading0;
                    if (isExistRange0For0)
                    {
                        MaxReadingErrorSymbolHandler.IsAvailable = true;
                        MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                    }
                }
                else
                {
                    // On equal magnitudes the lower range is reported. Values such as +0.02 and
                    // -0.02 still switch on the symbol handler, as does either ref flag.
                    MaxReadingError = MaxReadingError0;
                    ToleranceOfReading = ToleranceOfReading0;
                    // The first part is true only for equal magnitudes of opposite sign. Equal
                    // values of the same sign, or two zeros, switch the handler on only through
                    // the ref flags.
                    if ((MaxReadingError0*MaxReadingError90 < 0 && MaxReadingError0 + MaxReadingError90 == 0) ||
                        isExistRange0For0 || isExistRange0For90)
                    {
                        MaxReadingErrorSymbolHandler.IsAvailable = true;
                        MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                    }
                }
            }
            // The item verdict comes from the per-point flags, not from the maximum chosen above.
            // Under Method1 only points within the 90% band count. Otherwise every non-vacuum
            // point must pass, and an empty set counts as passing.
            bool isReadingAllPass = CalculationMethodOfDiffRange==CalculationMethodOfDifferentRanges.Method1?
              sortedPressureData.Where(
                        spdData =>
                        spdData.CalibrationPoint.SetPoint <=
                        pGauge.Range.GetHigherPressure().P*0.9 &&
                        spdData.CalibrationPoint.SetPoint >=
                        pGauge.Range.GetLowerPressure().P*0.9).All(spData =>spData.IsReadingPass)
                        :sortedPressureData.All(spData => spData.IsReadingPass);
            // Under Method1 the band test bounds the points on both sides, using both the higher
            // and the lower pressure, for every range type. Because All is true on an empty
            // sequence, a Method1 record with no points inside the band also passes.
            if (isReadingAllPass)
            {
                // On success only the status and the short message are set, and nothing is
                // appended to the returned text.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                // The short message fills the result column. The formatted line added below is
                // what the method returns.
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr
                    + "  " +
                                            LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;

                // The localized format receives the tolerance, the maximum and the item's setting
                // text in that order, so the resource string's placeholders must follow the same
                // order.
                strbr.AppendLine(string.Format(
                        LanguageHelper.Instance.GetString(
                            "LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORINFO_WITHTEXT"),
                        ToleranceOfReadingStr,
                        MaxReadingErrorStr,
                        GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
            }
            #endregion

            #region MaxHysteresisError0 and MaxHysteresisError90
            // Hysteresis is evaluated only when this item is part of the calibration. Otherwise
            // its maxima and status keep their earlier values.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // If the range type is none of the three handled values, the hysteresis maxima are
                // not recomputed and keep their earlier values.
                if (pGauge.Range.RangeType == PressureRangeType.Positive)
                {
                    // The lower and upper range bounds are the same as for the reading error
                    // above, including the override that follows.
                    MaxHysteresisError0 = 
                        PressureDataCalculator.GetMaxAbsValue(
                            sortedPressureData.Where(
                                spdData => (decimal)spdData.CalibrationPoint.SetPoint <= (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                            .Select(spdData => spdData.HysteresisError).ToList());
                    // Each point contributes one HysteresisError value, instead of the two
                    // directional values pooled for the reading error.
                    MaxHysteresisError90 =
                        PressureDataCalculator.GetMaxAbsValue(
                            sortedPressureData.Where(
                                spdData => (decimal)spdData.CalibrationPoint.SetPoint > (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                            .Select(spdData => spdData.HysteresisError).ToList());
                }
                else if (pGauge.Range.RangeType == PressureRangeType.Negative)
                {    
                    // Mirrored for a negative range: points from 90% of the lower pressure up to
                    // the top form the lower range.
                    MaxHysteresisError0 =
                        PressureDataCalculator.GetMaxAbsValue(
                            sortedPressureData.Where(
                                spdData => (decimal)spdData.CalibrationPoint.SetPoint >=
                                           (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.HysteresisError).ToList());
                    // Points strictly below 90% of the lower pressure form the upper range.
                    MaxHysteresisError90 =
                        PressureDataCalculator.GetMaxAbsValue(
                            sortedPressureData.Where(
                                spdData => (decimal)spdData.CalibrationPoint.SetPoint <
                                           (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.HysteresisError).ToList());

                }
                else if (pGauge.Range.RangeType == PressureRangeType.Both)
                {
                    // This is the same two-sided band as for the reading error, with both 90%
                    // edges included.
                    MaxHysteresisError0 =
                        PressureDataCalculator.GetMaxAbsValue(
                            sortedPressureData.Where(
                                spdData =>
                                (decimal)spdData.CalibrationPoint.SetPoint <= (decimal) (pGauge.Range.GetHigherPressure().P*0.9) &&
                                (decimal)spdData.CalibrationPoint.SetPoint >= (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.HysteresisError).ToList());
                    // Points outside the band at either end are pooled into one upper-range
                    // maximum.
                    MaxHysteresisError90 =
                        PressureDataCalculator.GetMaxAbsValue(
                            sortedPressureData.Where(
                                spdData =>
                                (decimal)spdData.CalibrationPoint.SetPoint > (decimal) (pGauge.Range.GetHigherPressure().P*0.9) ||
                                (decimal)spdData.CalibrationPoint.SetPoint < (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.HysteresisError).ToList());
                    
                }
                // The 90% point is moved into the upper range, as in the reading-error block. This
                // must stay after the default split.
                if (GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent)
                {
                    // The same strict-and-inclusive swap as for the reading error, applied to
                    // HysteresisError and overwriting the default values.
                    if (pGauge.Range.RangeType == PressureRangeType.Positive)
                    {
                        MaxHysteresisError0 =
                            PressureDataCalculator.GetMaxAbsValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint < (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                                .Select(spdData => spdData.HysteresisError).ToList());
                        MaxHysteresisError90 =
                            PressureDataCalculator.GetMaxAbsValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint >= (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                                .Select(spdData => spdData.HysteresisError).ToList());
                    }
                    else if (pGauge.Range.RangeType == PressureRangeType.Negative)
                    {
                        // The negative range gets the mirrored swap: the lower range loses its 90%
                        // point to the upper range.
                        MaxHysteresisError0 =
                            PressureDataCalculator.GetMaxAbsValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint >
                                               (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.HysteresisError).ToList());
                        MaxHysteresisError90 =
                            PressureDataCalculator.GetMaxAbsValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint <=
                                               (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.HysteresisError).ToList());
                    }
                    else if (pGauge.Range.RangeType == PressureRangeType.Both)
                    {
                        // Both edges become strict, so the two 90% points of a two-sided range
                        // move to the upper range.
                        MaxHysteresisError0 =
                            PressureDataCalculator.GetMaxAbsValue(
                                sortedPressureData.Where(
                                    spdData =>
                                    (decimal)spdData.CalibrationPoint.SetPoint <
                                    (decimal) (pGauge.Range.GetHigherPressure().P*0.9) &&
                                    (decimal)spdData.CalibrationPoint.SetPoint > (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.HysteresisError).ToList());
                        MaxHysteresisError90 =
                            PressureDataCalculator.GetMaxAbsValue(
                                sortedPressureData.Where(
                                    spdData =>
                                    (decimal)spdData.CalibrationPoint.SetPoint >=
                                    (decimal) (pGauge.Range.GetHigherPressure().P*0.9) ||
                                    (decimal)spdData.CalibrationPoint.SetPoint <= (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.HysteresisError).ToList());
                    }
                }
                // Method1 reports only the lower range, matching the band used for the pass check
                // further down.
                if (CalculationMethodOfDiffRange == CalculationMethodOfDifferentRanges.Method1)
                {
                    MaxHysteresisError = MaxHysteresisError0;
                    ToleranceOfHysteresisError = ToleranceOfHysteresisError0;
                }
                else
                {
                    // Unlike the reading error, these tolerance tests use the signed maxima, not
                    // their absolute values. The upper range is reported if it exceeds its
                    // tolerance, or if both ranges are within tolerance. Otherwise the lower range
                    // is reported.
                    if (Math.Abs(MaxHysteresisError90) > Math.Abs(MaxHysteresisError0))
                    {
                        // For example, with MaxHysteresisError90 = 0.05 against 0.04, the first
                        // test holds and the upper range is reported. With MaxHysteresisError90 =
                        // 0.03 against 0.04 and MaxHysteresisError0 = 0.02 against 0.01, both
                        // tests fail and the lower range is reported.
                        if (MaxHysteresisError90 > ToleranceOfHysteresisError90
                            || (MaxHysteresisError90 <= ToleranceOfHysteresisError90 &&
                                MaxHysteresisError0 <= ToleranceOfHysteresisError0))
                        {
                            MaxHysteresisError = MaxHysteresisError90;
                            ToleranceOfHysteresisError = ToleranceOfHysteresisError90;
                        }
                        else
                        {
                            // Reached only when the upper range is within its tolerance and the
                            // lower range exceeds its own, so the failing lower value is the one
                            // shown.
                            MaxHysteresisError = MaxHysteresisError0;
                            ToleranceOfHysteresisError = ToleranceOfHysteresisError0;
                        }

                    }
                    else
                    {
                        // When the lower-range magnitude is equal or larger, it is reported
                        // without any tolerance check.
                        MaxHysteresisError = MaxHysteresisError0;
                        ToleranceOfHysteresisError = ToleranceOfHysteresisError0;
                    }
                }
                // Per-point pass rules are the same as for the reading error. Under Method1 only
                // points within the 90% band count.
                bool isHysteresisAllPass = CalculationMethodOfDiffRange==CalculationMethodOfDifferentRanges.Method1?
                  sortedPressureData.Where(
                        spdData =>
                        spdData.CalibrationPoint.SetPoint <=
                        pGauge.Range.GetHigherPressure().P*0.9 &&
                        spdData.CalibrationPoint.SetPoint >=
                        pGauge.Range.GetLowerPressure().P*0.9).All(spData =>spData.IsHysteresisPass)
                        :sortedPressureData.All(spData=>spData.IsHysteresisPass);
                // This status does not depend on MaxHysteresisError. The maximum chosen above only
                // feeds the message and the overall flag at the end.
                if (isHysteresisAllPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    // The failure text pairs the chosen tolerance with the chosen maximum, just as
                    // the reading-error text does.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr
                                                   + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;
                    // Uses the hysteresis resource format with the same argument order as the
                    // reading-error line.
                    strbr.AppendLine(string.Format(
                        LanguageHelper.Instance.GetString(
                            "LANG_MODULE_DATACENTER_HYSTERESISMAXERRORINFO_WITHTEXT"), 
                            ToleranceOfHysteresisErrorStr,
                            MaxHysteresisErrorStr,
                            GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true)));

                }

            }
            #endregion
            
            #region MaxTappedChanges0 and MaxTappedChanges90
            // Tap-change errors use GetAbsMaxValue without a flag, unlike hysteresis, which uses
            // GetMaxAbsValue.
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // If the range type is none of the three handled values, the tap-change maxima
                // keep their earlier values.
                if (pGauge.Range.RangeType == PressureRangeType.Positive)
                {
                    // Only TappedChanges is collected, one value per point. No flag is passed, so
                    // this method never switches on a symbol handler for tap changes.
                    MaxTappedChanges0 =
                        PressureDataCalculator.GetAbsMaxValue(
                            sortedPressureData.Where(
                                spdData => (decimal)spdData.CalibrationPoint.SetPoint <= (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                            .Select(spdData => spdData.TappedChanges).ToList());
                    MaxTappedChanges90 = PressureDataCalculator.GetAbsMaxValue(sortedPressureData.Where(
                        spdData => (decimal)spdData.CalibrationPoint.SetPoint > (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                        .Select(spdData => spdData.TappedChanges).ToList());
                }
                else if (pGauge.Range.RangeType == PressureRangeType.Negative)
                {
                    // Mirrored for a negative range, with the boundary at 90% of the lower
                    // pressure.
                    MaxTappedChanges0 =
                        PressureDataCalculator.GetAbsMaxValue(
                            sortedPressureData.Where(
                                spdData => (decimal)spdData.CalibrationPoint.SetPoint >=
                                           (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.TappedChanges).ToList());
                    MaxTappedChanges90 =
                        PressureDataCalculator.GetAbsMaxValue(
                            sortedPressureData.Where(
                                spdData => (decimal)spdData.CalibrationPoint.SetPoint <
                                           (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.TappedChanges).ToList());
                }
                else if (pGauge.Range.RangeType == PressureRangeType.Both)
                {
                    // Uses the same two-sided band as the other two items, with both edges
                    // included.
                    MaxTappedChanges0 =
                        PressureDataCalculator.GetAbsMaxValue(
                            sortedPressureData.Where(
                                spdData =>
                                (decimal)spdData.CalibrationPoint.SetPoint <= (decimal) (pGauge.Range.GetHigherPressure().P*0.9) &&
                                (decimal)spdData.CalibrationPoint.SetPoint >= (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.TappedChanges).ToList());
                    // Points beyond 90% at either end are pooled into one upper-range maximum.
                    MaxTappedChanges90 =
                        PressureDataCalculator.GetAbsMaxValue(
                            sortedPressureData.Where(
                                spdData =>
                                (decimal)spdData.CalibrationPoint.SetPoint > (decimal) (pGauge.Range.GetHigherPressure().P*0.9) ||
                                (decimal)spdData.CalibrationPoint.SetPoint < (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                            .Select(spdData => spdData.TappedChanges).ToList());

                }
                // The 90% point is moved into the upper range, matching the two blocks above.
                if (GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent)
                {
                    // This is the same edge swap as the other two items, so all three place the
                    // 90% point in the same range.
                    if (pGauge.Range.RangeType == PressureRangeType.Positive)
                    {
                        MaxTappedChanges0 =
                            PressureDataCalculator.GetAbsMaxValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint < (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                                .Select(spdData => spdData.TappedChanges).ToList());
                        MaxTappedChanges90 =
                            PressureDataCalculator.GetAbsMaxValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint >= (decimal) (pGauge.Range.GetHigherPressure().P*0.9))
                                .Select(spdData => spdData.TappedChanges).ToList());
                    }
                    else if (pGauge.Range.RangeType == PressureRangeType.Negative)
                    {
                        // Under the override, the negative range keeps only points strictly above
                        // the boundary in the lower range.
                        MaxTappedChanges0 =
                            PressureDataCalculator.GetAbsMaxValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint >
                                               (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.TappedChanges).ToList());
                        MaxTappedChanges90 =
                            PressureDataCalculator.GetAbsMaxValue(
                                sortedPressureData.Where(
                                    spdData => (decimal)spdData.CalibrationPoint.SetPoint <=
                                               (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.TappedChanges).ToList());
                    }
                    else if (pGauge.Range.RangeType == PressureRangeType.Both)
                    {
                        // Both 90% points of a two-sided range move to the upper range.
                        MaxTappedChanges0 =
                            PressureDataCalculator.GetAbsMaxValue(
                                sortedPressureData.Where(
                                    spdData =>
                                    (decimal)spdData.CalibrationPoint.SetPoint <
                                    (decimal) (pGauge.Range.GetHigherPressure().P*0.9) &&
                                    (decimal)spdData.CalibrationPoint.SetPoint > (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.TappedChanges).ToList());
                        MaxTappedChanges90 =
                            PressureDataCalculator.GetAbsMaxValue(
                                sortedPressureData.Where(
                                    spdData =>
                                    (decimal)spdData.CalibrationPoint.SetPoint >=
                                    (decimal) (pGauge.Range.GetHigherPressure().P*0.9) ||
                                    (decimal)spdData.CalibrationPoint.SetPoint <= (decimal) (pGauge.Range.GetLowerPressure().P*0.9))
                                .Select(spdData => spdData.TappedChanges).ToList());
                    }
                }

                // Method1 keeps the lower range, as for the other items.
                if (CalculationMethodOfDiffRange == CalculationMethodOfDifferentRanges.Method1)
                {
                    MaxTappedChanges = MaxTappedChanges0;
                    ToleranceOfTappedChanges = ToleranceOfTappedChanges0;
                }
                else
                {
                    // The selection rule is the same as for hysteresis: signed comparisons against
                    // the tolerances, and the lower range wins ties.
                    if (Math.Abs(MaxTappedChanges90) > Math.Abs(MaxTappedChanges0))
                    {
                        // For example, take MaxTappedChanges90 = -0.06 and MaxTappedChanges0 =
                        // 0.02, so the upper magnitude is larger. If -0.06 does not exceed
                        // ToleranceOfTappedChanges90 and 0.02 does not exceed
                        // ToleranceOfTappedChanges0, the second test holds and -0.06 is reported.
                        if (MaxTappedChanges90 > ToleranceOfTappedChanges90
                            || (MaxTappedChanges90 <= ToleranceOfTappedChanges90 &&
                                MaxTappedChanges0 <= ToleranceOfTappedChanges0))
                        {
                            MaxTappedChanges = MaxTappedChanges90;
                            ToleranceOfTappedChanges = ToleranceOfTappedChanges90;
                        }
                        else
                        {
                            // Reported only when the upper range is within tolerance and the lower
                            // range exceeds its own tolerance.
                            MaxTappedChanges = MaxTappedChanges0;
                            ToleranceOfTappedChanges = ToleranceOfTappedChanges0;
                        }

                    }
                    else
                    {
                        // Equal or larger lower-range magnitude wins without a tolerance check.
                        MaxTappedChanges = MaxTappedChanges0;
                        ToleranceOfTappedChanges = ToleranceOfTappedChanges0;
                    }
                }

                // The item verdict is driven by each point's IsTappedChangePass, using the same
                // Method1 band as the other items.
                bool isTappedChangeAllPass = CalculationMethodOfDiffRange==CalculationMethodOfDifferentRanges.Method1?
                    sortedPressureData.Where(
                        spdData =>
                        spdData.CalibrationPoint.SetPoint <=
                        pGauge.Range.GetHigherPressure().P * 0.9 &&
                        spdData.CalibrationPoint.SetPoint >=
                        pGauge.Range.GetLowerPressure().P * 0.9).All(spData => spData.IsTappedChangePass)
                        : sortedPressureData.All(spData => spData.IsTappedChangePass);
                // All is true on an empty sequence. When every point was removed as a vacuum
                // direction check point, this item passes.
                if (isTappedChangeAllPass)
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Pass;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    // The short message fills the result column, while the formatted line below
                    // goes into the returned text.
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.UnPass;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" +
                                                 ToleranceOfTappedChangesStr
                                                 + "  " +
                                                 LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" +
                                                 MaxTappedChangesStr;

                    // Uses the tap-change resource format, again with the tolerance, the maximum
                    // and the setting text in that order.
                    strbr.AppendLine(string.Format(
                        LanguageHelper.Instance.GetString(
                            "LANG_MODULE_DATACENTER_TAPPEDMAXERRORINFO_WITHTEXT"),
                        ToleranceOfTappedChangesStr,
                        MaxTappedChangesStr,
                        GetCalItemSettingTxt(TestItemOfTappedChangesWithCode, true)));
                }

            }
            else
            {
                // NaN marks the range maxima as not measured when tap change is not calibrated.
                // MaxTappedChanges itself is not reset here.
                MaxTappedChanges0 = MaxTappedChanges90 = double.NaN;
            }
            #endregion

            #region international exact pass or unpass for each data point
            // These overall flags are skipped when a maximum is NaN, so an item that was not
            // evaluated keeps its previous flag. A NaN comparison would otherwise always yield
            // false.
            if (!double.IsNaN(MaxReadingError))
                IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            // MaxHysteresisError is refreshed only inside the hysteresis block. When that item is
            // not calibrated, this check reuses whatever maximum and tolerance the object already
            // held.
            if (!double.IsNaN(MaxHysteresisError))
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            // MaxTappedChanges is not reset when tap change is skipped. This check can therefore
            // run on an earlier value even though both range maxima were set to NaN.
            if (!double.IsNaN(MaxTappedChanges))
                IsTappedErrorPass = Math.Abs(MaxTappedChanges) <= ToleranceOfTappedChanges;

            #endregion
            // An empty result means no evaluated item failed. Each failing item adds one line, and
            // AppendLine ends that line with a line break.
            return strbr.ToString();
        }


    }
}
