/*
 * Derives the record-level error figures of a pressure-gauge calibration from its per-set-point
 * results and returns one text line for each group that failed. CalculateToleranceOfPressureData
 * runs first. The set points are then split into three lists: the common points, the points for
 * which Range.IsWithin90 is true (data0List), and the rest (data90List). For reading, hysteresis,
 * tapping and, for one sub type, two-pointer error, each list's absolute maximum is taken and a
 * single maximum/tolerance pair is picked. Pass status and a localized message are set from the
 * per-point flags, and the aggregate Is...Pass flags are set last from the chosen maxima.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG193_2007_TestData : TestDataBase
    {
        /// <summary>
        /// Results go into this class's properties (TestItemOf..., ...ResultMessage, Max...,
        /// ToleranceOf..., Is...Pass); the returned string only gathers the lines for failing
        /// groups, and is empty when nothing fails or no item is calibrated.
        /// </summary>
        public string CalculateAllSetpointsError()
        {
            // Collects one line per failing group across all error items, in order: reading,
            // hysteresis, tapping, then two-pointer; each group's common line comes before its
            // other-points line.
            StringBuilder sbAltArgMessage = new StringBuilder();
            // Requires UUTInfo to be a LocomotivePressureGaugeInfo; `as` yields null otherwise,
            // and the later lPGInfo.Range accesses would then throw NullReferenceException.
            LocomotivePressureGaugeInfo lPGInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
            // Called before any maximum is computed, so whatever it updates is in place before the
            // ToleranceOf... properties are read below.
            CalculateToleranceOfPressureData();
            //分成0和90两部分
            ObservableCollection<LocomotivePressureGaugeSetPointFinalResult> data0List = new ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>();
            // Receives every non-common set point for which IsWithin90 returns false; data0List
            // takes those for which it returns true.
            ObservableCollection<LocomotivePressureGaugeSetPointFinalResult> data90List = new ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>();
            // Common points are kept apart from both other lists and are reported and judged on
            // their own, never merged into MaxReadingError.
            ObservableCollection<LocomotivePressureGaugeSetPointFinalResult> dataCommonList = new ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>();
            List<double> commonPointDoubleList = new List<double>();
            for (int i = 0; i < CommonPointlist.Count; i++)
            {
                // Converts each common point into the gauge range's unit so it can be compared
                // with CalibrationPoint.SetPoint, which this method treats as a plain double in
                // that unit.
                commonPointDoubleList.Add(Pressure.ConvertTo(CommonPointlist[i], lPGInfo.Range.Unit).P);
            }
            // All is used only to visit every result. A common point goes to dataCommonList even
            // if IsWithin90 would also hold. Example: common points {10}, set points 10, 50, 95:
            // 10 goes to the common list, and 50 and 95 go to data0List or data90List by
            // IsWithin90.
            this.SetPointResult.All(t =>
            {
                // List.Contains compares doubles exactly, so a set point counts as common only if
                // it equals the converted value bit for bit.
                if (commonPointDoubleList.Contains(t.CalibrationPoint.SetPoint))
                    dataCommonList.Add(t);
                else
                    if (lPGInfo.Range.IsWithin90(t.CalibrationPoint.SetPoint))
                        data0List.Add(t);
                    else
                        data90List.Add(t);
                // Returning true stops All from quitting at the first element; a false here would
                // leave the rest of the set points unsorted.
                return true;
            });

            // GetAbsMaxValue fills these flags through ref; this method reads them only to decide
            // whether to enable the symbol handlers.
            bool isAvailable = false;
            bool isAvailable0 = false;
            bool isAvailable90 = false;
            // Each group's maximum is taken on its own; the common maximum is reported separately
            // and never competes with the 0/90 choice below.
            MaxReadingErrorCommon = PressureDataCalculator.GetAbsMaxValue(dataCommonList.Select(spdData => (double)spdData.MaxReadingError).ToList(),ref isAvailable);
            MaxReadingError0 = PressureDataCalculator.GetAbsMaxValue(data0List.Select(spdData => (double)spdData.MaxReadingError).ToList(), ref isAvailable0);
            MaxReadingError90 = PressureDataCalculator.GetAbsMaxValue(data90List.Select(spdData => (double)spdData.MaxReadingError).ToList(), ref isAvailable90);
            // This method only ever sets IsAvailable to true, never false, so a handler that is
            // already enabled stays enabled when the flag is false.
            if (isAvailable == true)
            {
                MaxReadingErrorCommonSymbolHandler.IsAvailable = true;
                MaxReadingErrorCommonSymbolHandler.ProcessIfIsAvailable();
            }
            // The larger magnitude wins, with its own tolerance. Example: MaxReadingError0 = -0.3
            // and MaxReadingError90 = 0.2, so 0.2 > 0.3 is false, the next test 0.2 < 0.3 is true,
            // and the 0 pair is chosen. A NaN on either side fails both tests and lands in the tie
            // branch.
            if (Math.Abs(MaxReadingError90) > Math.Abs(MaxReadingError0))
            {
                MaxReadingError = MaxReadingError90;
                ToleranceOfReading = ToleranceOfReading90;
                // Only the flag of the chosen group can enable the handler here; isAvailable0 is
                // ignored in this branch.
                if (isAvailable90 == true)
                {
                    MaxReadingErrorSymbolHandler.IsAvailable = true;
                    MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                }
            }
            else if (Math.Abs(MaxReadingError90) < Math.Abs(MaxReadingError0))
            {
                MaxReadingError = MaxReadingError0;
                ToleranceOfReading = ToleranceOfReading0;
                if (isAvailable0 == true)
                {
                    MaxReadingErrorSymbolHandler.IsAvailable = true;
                    MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                }
            }
            else
            {
                MaxReadingError = MaxReadingError0;
                ToleranceOfReading = ToleranceOfReading0;
                // On a tie the 0 pair is kept. The handler is enabled when the two maxima are
                // equal and opposite (0.2 and -0.2: product -0.04 < 0, sum 0) or when either group
                // reported availability.
                if (((MaxReadingError0 * MaxReadingError90 < 0) && (MaxReadingError0 + MaxReadingError90 == 0.0)) || isAvailable0 || isAvailable90)
                {
                    MaxReadingErrorSymbolHandler.IsAvailable = true;
                    MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                }
            }

            // The overall status comes from every set point's own flag, not from the maxima; an
            // empty SetPointResult makes All return true and so gives Pass.
            bool isReadingErrorPass = this.SetPointResult.All(spData => spData.IsReadingErrorPass);
            if (isReadingErrorPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                // Cleared before rebuilding, so a message from an earlier call is never carried
                // over.
                ReadingErrorResultMessage = string.Empty;

                // The per-group checks below only decide which lines go into the message and the
                // returned text; the status is already set.
                bool isReadingErrorCommonPass = dataCommonList.All(spData => spData.IsReadingErrorPass);
                if (isReadingErrorCommonPass == false)
                {
                    double inV = MaxReadingErrorCommon;
                    double tolerance = ToleranceOfReadingCommon;
                    string inStrV = MaxReadingErrorCommonStr;
                    string toleranceStrV = ToleranceOfReadingCommonStr;

                    // Builds "label + tolerance label:tolerance  max label:max" from the
                    // preformatted ...Str properties, with two spaces between the parts.
                    ReadingErrorResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT")
                        + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                        + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;
                    // The format arguments, in order, are the tolerance string, the maximum string
                    // and the reading-error setting text; the format pattern is the common-point
                    // resource joined with the data-center resource.
                    sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"),
                        toleranceStrV,
                        inStrV,
                        GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
                }

                bool isReadingError0Pass = data0List.All(spData => spData.IsReadingErrorPass);
                bool isReadingError90Pass = data90List.All(spData => spData.IsReadingErrorPass);
                // One line covers both the 0 and 90 groups, and it reports the pair chosen above
                // (MaxReadingError/ToleranceOfReading), not necessarily the values of the group
                // that failed.
                if (isReadingError0Pass == false || isReadingError90Pass == false)
                {
                    double inV = MaxReadingError;
                    double tolerance = ToleranceOfReading;
                    string inStrV = MaxReadingErrorStr;
                    string toleranceStrV = ToleranceOfReadingStr;

                    // A line break is added only when a common-point line already exists, so the
                    // message never starts with an empty line.
                    if (!string.IsNullOrEmpty(ReadingErrorResultMessage))
                        ReadingErrorResultMessage += "\r\n"; //换行
                    ReadingErrorResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT")
                        + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                        + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;

                    sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"),
                        toleranceStrV,
                        inStrV,
                        GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
                }
            }

            // Skipped when hysteresis was not calibrated; the hysteresis maxima and status then
            // keep their previous values.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Unlike reading error, no availability flags or symbol handlers are involved; on
                // a tie or a NaN the 0 pair is chosen.
                MaxHysteresisErrorCommon = PressureDataCalculator.GetAbsMaxValue(dataCommonList.Select(spdData => (double)spdData.MaxHysteresisError).ToList());
                MaxHysteresisError0 = PressureDataCalculator.GetAbsMaxValue(data0List.Select(spdData => (double)spdData.MaxHysteresisError).ToList());
                MaxHysteresisError90 = PressureDataCalculator.GetAbsMaxValue(data90List.Select(spdData => (double)spdData.MaxHysteresisError).ToList());
                if (Math.Abs(MaxHysteresisError90) > Math.Abs(MaxHysteresisError0))
                {
                    //直接改成选大的
                    MaxHysteresisError = MaxHysteresisError90;
                    ToleranceOfHysteresisError = ToleranceOfHysteresisError90;
                }
                else
                {
                    MaxHysteresisError = MaxHysteresisError0;
                    ToleranceOfHysteresisError = ToleranceOfHysteresisError0;
                }
                bool isHysteresisErrorPass = this.SetPointResult.All(spData => spData.IsHysteresisErrorPass);
                if (isHysteresisErrorPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = string.Empty;

                    bool isHysteresisErrorCommonPass = dataCommonList.All(spData => spData.IsHysteresisErrorPass);
                    if (isHysteresisErrorCommonPass == false)
                    {
                        double inV = MaxHysteresisErrorCommon;
                        double tolerance = ToleranceOfHysteresisErrorCommon;
                        string inStrV = MaxHysteresisErrorCommonStr;
                        string toleranceStrV = ToleranceOfHysteresisErrorCommonStr;

                        HysteresisErrorResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT")
                            + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                            + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;
                        // The returned line gets the raw double values and the range unit here,
                        // while the message above uses the formatted ...Str properties.
                        sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT_WITHTEXT"),
                            ToleranceOfHysteresisErrorCommon,
                            MaxHysteresisErrorCommon,
                            lPGInfo.Range.Unit.ToString(),
                            GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
                    }

                    bool isHysteresisError0Pass = data0List.All(spData => spData.IsHysteresisErrorPass);
                    bool isHysteresisError90Pass = data90List.All(spData => spData.IsHysteresisErrorPass);
                    if (isHysteresisError0Pass == false || isHysteresisError90Pass == false)
                    {
                        double inV = MaxHysteresisError;
                        double tolerance = ToleranceOfHysteresisError;
                        string inStrV = MaxHysteresisErrorStr;
                        string toleranceStrV = ToleranceOfHysteresisErrorStr;

                        if (!string.IsNullOrEmpty(HysteresisErrorResultMessage))
                            HysteresisErrorResultMessage += "\r\n";//换行
                        HysteresisErrorResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT")
                            + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                            + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;
                        sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT_WITHTEXT"),
                            ToleranceOfHysteresisError,
                            MaxHysteresisError,
                            lPGInfo.Range.Unit.ToString(),
                            GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
                    }
                }
            }
            //如果没有检定此分Item 将所有数据设置为NaN
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Same selection scheme as hysteresis, using each point's MaxTappingError; the
                // status and messages that follow use the tapping properties.
                MaxTappedChangesCommon = PressureDataCalculator.GetAbsMaxValue(dataCommonList.Select(spdData => (double)spdData.MaxTappingError).ToList());
                MaxTappedChanges0 = PressureDataCalculator.GetAbsMaxValue(data0List.Select(spdData => (double)spdData.MaxTappingError).ToList());
                MaxTappedChanges90 = PressureDataCalculator.GetAbsMaxValue(data90List.Select(spdData => (double)spdData.MaxTappingError).ToList());
                if (Math.Abs(MaxTappedChanges90) > Math.Abs(MaxTappedChanges0))
                {
                    //直接改成选大的           
                    MaxTappedChanges = MaxTappedChanges90;
                    ToleranceOfTappedChanges = ToleranceOfTappedChanges90;
                }
                else
                {
                    MaxTappedChanges = MaxTappedChanges0;
                    ToleranceOfTappedChanges = ToleranceOfTappedChanges0;
                }
                bool isTappedErrorPass = this.SetPointResult.All(spData => spData.IsTappedErrorPass);
                if (isTappedErrorPass)
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Pass;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.UnPass;
                    TappedChangesResultMessage = string.Empty;

                    bool isTappedErrorCommonPass = dataCommonList.All(spData => spData.IsTappedErrorPass);
                    if (isTappedErrorCommonPass == false)
                    {
                        double inV = MaxTappedChangesCommon;
                        double tolerance = ToleranceOfTappedChangesCommon;
                        string inStrV = MaxTappedChangesCommonStr;
                        string toleranceStrV = ToleranceOfTappedChangesCommonStr;

                        TappedChangesResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT")
                            + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                            + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;
                        // The setting text here comes from TestItemOfTappedChangesWithCode, and
                        // the unit string is passed as the third argument.
                        sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TAPPEDMAXERRORPOINT_WITHTEXT"),
                            ToleranceOfTappedChangesCommon,
                            MaxTappedChangesCommon,
                            lPGInfo.Range.Unit.ToString(),
                            GetCalItemSettingTxt(TestItemOfTappedChangesWithCode, true)));
                    }

                    bool isTappedError0Pass = data0List.All(spData => spData.IsTappedErrorPass);
                    bool isTappedError90Pass = data90List.All(spData => spData.IsTappedErrorPass);
                    if (isTappedError0Pass == false || isTappedError90Pass == false)
                    {
                        double inV = MaxTappedChanges;
                        double tolerance = ToleranceOfTappedChanges;
                        string inStrV = MaxTappedChangesStr;
                        string toleranceStrV = ToleranceOfTappedChangesStr;

                        if (!string.IsNullOrEmpty(TappedChangesResultMessage))
                            TappedChangesResultMessage += "\r\n";//换行
                        TappedChangesResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT")
                            + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                            + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;
                        sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TAPPEDMAXERRORPOINT_WITHTEXT"),
                            ToleranceOfTappedChanges,
                            MaxTappedChanges,
                            lPGInfo.Range.Unit.ToString(),
                            GetCalItemSettingTxt(TestItemOfTappedChangesWithCode, true)));
                    }
                }
            }
            else
            {
                // Only the three group maxima become NaN when tapping was not calibrated, which
                // makes the IsTappedErrorPassCommon check below skip its update.
                MaxTappedChanges0 = MaxTappedChanges90 = MaxTappedChangesCommon = double.NaN;
            }
            // The two-pointer item is evaluated only when a UUT type is set and the sub type's
            // UUTTypeID equals 100100020; otherwise its properties keep their previous values.
            if (this.UUTInfo.UUTType != null)
            {
                if (this.UUTInfo.SubUUTType.UUTTypeID == 100100020)
                {
                    bool isavailable = false;
                    bool isavailable0 = false;
                    bool isavailable90 = false;
                    MaxTwoPointerReadingErrorCommon = PressureDataCalculator.GetAbsMaxValue(dataCommonList.Select(spdData => (double)spdData.MaxTwoPointerReadingError).ToList(),ref isavailable);
                    MaxTwoPointerReadingError0 = PressureDataCalculator.GetAbsMaxValue(data0List.Select(spdData => (double)spdData.MaxTwoPointerReadingError).ToList(), ref isavailable0);
                    MaxTwoPointerReadingError90 = PressureDataCalculator.GetAbsMaxValue(data90List.Select(spdData => (double)spdData.MaxTwoPointerReadingError).ToList(), ref isavailable90);
                    // These comparisons are signed, not absolute. If |90| > |0|, the 90 pair is
                    // taken when 90 exceeds its tolerance or both are within theirs. Example: 0 =
                    // 0.3 with tolerance 0.25 and 90 = -0.4 with tolerance 0.5: -0.4 > 0.5 is
                    // false, and 0.3 <= 0.25 is false, so the 0 pair is taken.
                    if (Math.Abs(MaxTwoPointerReadingError90) > Math.Abs(MaxTwoPointerReadingError0))
                    {
                        if (MaxTwoPointerReadingError90 > ToleranceOfTwoPointerReading90 || (MaxTwoPointerReadingError90 <= ToleranceOfTwoPointerReading90 && MaxTwoPointerReadingError0 <= ToleranceOfTwoPointerReading0))
                        {
                            MaxTwoPointerReadingError = MaxTwoPointerReadingError90;
                            ToleranceOfTwoPointerReading = ToleranceOfTwoPointerReading90;
                        }
                        else
                        {
                            MaxTwoPointerReadingError = MaxTwoPointerReadingError0;
                            ToleranceOfTwoPointerReading = ToleranceOfTwoPointerReading0;
                        }
                    }
                    else
                    {
                        // When |90| <= |0|, which includes ties and NaN, the 0 pair is used with
                        // no tolerance check.
                        MaxTwoPointerReadingError = MaxTwoPointerReadingError0;
                        ToleranceOfTwoPointerReading = ToleranceOfTwoPointerReading0;
                    }
                    // This block can replace the two-pointer maximum and tolerance chosen above
                    // by the common-group pair.
                    if (Math.Abs(MaxTwoPointerReadingErrorCommon) > Math.Abs(MaxTwoPointerReadingError))
                    {
                        // The common pair replaces the current choice when its magnitude is larger
                        // and it either exceeds its own tolerance or both pairs are within theirs.
                        // Example: common 0.5 with tolerance 0.4 against current 0.3 with
                        // tolerance 0.6: 0.5 > 0.4, so the common pair is used.
                        if (MaxTwoPointerReadingErrorCommon > ToleranceOfTwoPointerReadingCommon
                            || (MaxTwoPointerReadingErrorCommon <= ToleranceOfTwoPointerReadingCommon && MaxTwoPointerReadingError <= ToleranceOfTwoPointerReading))
                        {
                            MaxTwoPointerReadingError = MaxTwoPointerReadingErrorCommon;
                            ToleranceOfTwoPointerReading = ToleranceOfTwoPointerReadingCommon;
                        }
                    }
                    else
                    {
                        // When the current value is within its own tolerance but above the common
                        // tolerance, the common pair is used. Example: current 0.3 with tolerance
                        // 0.4, common 0.1 with tolerance 0.2: 0.3 > 0.2 and 0.3 <= 0.4, so the
                        // result becomes 0.1 with tolerance 0.2.
                        if (MaxTwoPointerReadingError > ToleranceOfTwoPointerReadingCommon && MaxTwoPointerReadingError <= ToleranceOfTwoPointerReading)
                        {
                            MaxTwoPointerReadingError = MaxTwoPointerReadingErrorCommon;
                            ToleranceOfTwoPointerReading = ToleranceOfTwoPointerReadingCommon;
                        }
                    }
                    // As with the other items, the status comes from the per-point
                    // IsTwoPointerIndicationErrorPass flags, not from the pair chosen above.
                    bool isTwoPointerReadingErrorPass = this.SetPointResult.All(spData => spData.IsTwoPointerIndicationErrorPass);
                    if (isTwoPointerReadingErrorPass)
                    {
                        TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.Pass;
                        TwoPointerReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.UnPass;
                        TwoPointerReadingErrorResultMessage = string.Empty;

                        bool isTwoPointerReadingErrorCommonPass = dataCommonList.All(spData => spData.IsTwoPointerIndicationErrorPass);
                        if (isTwoPointerReadingErrorCommonPass == false)
                        {
                            double inV = MaxTwoPointerReadingErrorCommon;
                            double tolerance = ToleranceOfTwoPointerReadingCommon;
                            string inStrV = MaxTwoPointerReadingErrorCommonStr;
                            string toleranceStrV = ToleranceOfTwoPointerReadingCommonStr;

                            TwoPointerReadingErrorResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT")
                                + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                                + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;
                            // The setting text passed here and in the other-points line is the
                            // reading-error one, TestItemOfReadingErrorWithCode.
                            sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TWOPOINTERINDICATEDATAMAXERRORPOINT_WITHTEXT"),
                                ToleranceOfTwoPointerReadingCommon,
                                MaxTwoPointerReadingErrorCommon,
                                lPGInfo.Range.Unit.ToString(),
                                GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
                        }

                        bool isTwoPointerReadingError0Pass = data0List.All(spData => spData.IsTwoPointerIndicationErrorPass);
                        bool isTwoPointerReadingError90Pass = data90List.All(spData => spData.IsTwoPointerIndicationErrorPass);
                        if (isTwoPointerReadingError0Pass == false || isTwoPointerReadingError90Pass == false)
                        {
                            double inV = MaxTwoPointerReadingError;
                            double tolerance = ToleranceOfTwoPointerReading;
                            string inStrV = MaxTwoPointerReadingErrorStr;
                            string toleranceStrV = ToleranceOfTwoPointerReadingStr;

                            if (!string.IsNullOrEmpty(TwoPointerReadingErrorResultMessage))
                                TwoPointerReadingErrorResultMessage += "\r\n"; //换行
                            TwoPointerReadingErrorResultMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT")
                                + LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + toleranceStrV
                                + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + inStrV;
                            sbAltArgMessage.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OTHERPOINT") + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TWOPOINTERINDICATEDATAMAXERRORPOINT_WITHTEXT"),
                                ToleranceOfTwoPointerReading,
                                MaxTwoPointerReadingError,
                                lPGInfo.Range.Unit.ToString(),
                                GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
                        }
                    }
                }
            }
            //再次判断是否问合格
            if (!double.IsNaN(MaxReadingError))
                IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            // Like the reading-error check just above it, each aggregate flag compares the chosen
            // maximum's magnitude with its tolerance. The NaN guard leaves the flag unchanged,
            // because any comparison with NaN is false and would otherwise set it false.
            if (!double.IsNaN(MaxHysteresisError))
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            if (!double.IsNaN(MaxTappedChanges))
                IsTappedErrorPass = Math.Abs(MaxTappedChanges) <= ToleranceOfTappedChanges;
            if (!double.IsNaN(MaxTwoPointerReadingError))
                IsTwoPointerReadingErrorPass = Math.Abs(MaxTwoPointerReadingError) <= ToleranceOfTwoPointerReading;
            // The common flags are judged only against the common tolerances, separately from the
            // combined 0/90 flags above.
            if (!double.IsNaN(MaxReadingErrorCommon))
                IsReadingErrorPassCommon = Math.Abs(MaxReadingErrorCommon) <= ToleranceOfReadingCommon;
            if (!double.IsNaN(MaxHysteresisErrorCommon))
                IsHysteresisErrorPassCommon = Math.Abs(MaxHysteresisErrorCommon) <= ToleranceOfHysteresisErrorCommon;
            if (!double.IsNaN(MaxTappedChangesCommon))
                IsTappedErrorPassCommon = Math.Abs(MaxTappedChangesCommon) <= ToleranceOfTappedChangesCommon;
            if (!double.IsNaN(MaxTwoPointerReadingErrorCommon))
                IsTwoPointerReadingErrorPassCommon = Math.Abs(MaxTwoPointerReadingErrorCommon) <= ToleranceOfTwoPointerReadingCommon;
            // AppendLine ends every line with a newline, so a non-empty result always ends with
            // one.
            return sbAltArgMessage.ToString();
        }
    }
}
