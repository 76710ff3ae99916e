/*
 * Evaluates one gauge calibration record. Calculate clears the derived maxima and tolerances, runs
 * each check item whose status is not NotCalibration, and gathers the localized failure lines into
 * NoPassContent. It then sets TestResult from TestItemStatusList together with a separate
 * vacuum-direction flag. For electric contact gauges it also calls
 * CalculateAllElectricContactSetpoints, which works out set-point deviation and differential-gap
 * tolerances, the maxima and the item statuses, and returns its own failure lines.
 * GetIsDataCalcPass gives a looser verdict in which InCalibration counts as acceptable.
 * AssignmentData fills in a default estimated accuracy and then passes the assignment down to
 * every set-point record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.TestData
{
    [Serializable]
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        public override bool Calculate()
        {
            StringBuilder resultMessage = new StringBuilder();
            // All six results start as NaN. A value that no later step writes on this run
            // therefore shows as NaN rather than a figure left over from an earlier calculation.
            MaxTappedChanges = MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfTappedChanges = ToleranceOfReading = double.NaN;
            // The global difference-range method is copied again on every run, so each calculation
            // uses the current global setting.
            CalculationMethodOfDiffRange = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.CalculationMethodOfDiffRange;
            // Runs before any check item, so everything below comes after it.
            CalToleranceDecimalDigits();

            // Each check follows the same pattern: it is skipped when its status is
            // NotCalibration, and a failure appends one localized line made from the item's
            // setting text plus its AdditionalNote.
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoAppearanceCheck())
                {
                    resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            if (TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIndicatorSmothness())
                {
                    resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATORSMOTHNESSUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIndicatorSmothnessWithCode, true)) + TestItemOfIndicatorSmothnessWithCode.AdditionalNote);
                }
            }

            if (TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIsPassZeroError())
                {
                    resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROERRORUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIsPassZeroErrorWithCode, true)) + TestItemOfIsPassZeroErrorWithCode.AdditionalNote);
                }
            }

            // CalculateAllSetpoints returns ready-made message text, so it is appended with Append
            // rather than AppendLine.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                resultMessage.Append(CalculateAllSetpoints());
            }

            if (TestItemOfOtherCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // When the combined other check fails, each of its three sub-items is reported on
                // its own. A sub-item is reported only if its own status is neither NotCalibration
                // nor Pass. All three take their setting text from the other-check item but use
                // their own notes.
                if (!DoOtherCheck())
                {
                    if (IsPassOxygenPressureGaugeItem != CalibrationRecordTestItemStatus.NotCalibration &&
                        IsPassOxygenPressureGaugeItem != CalibrationRecordTestItemStatus.Pass)
                    {
                        resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_OXYGENPRESSUREGAUGETESTUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfOtherCheckWithCode, true)) + TestItemOfOxygenPressureGaugeWithCode.AdditionalNote);
                    }

                    if (IsPassTestIndicatorGaugeItem != CalibrationRecordTestItemStatus.NotCalibration &&
                        IsPassTestIndicatorGaugeItem != CalibrationRecordTestItemStatus.Pass)
                    {
                        resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSPECTPOINTERPRESSUREGAUGETESTUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfOtherCheckWithCode, true)) + TestItemOfTestIndicatorGaugeWithCode.AdditionalNote);
                    }

                    if (IsPassDoubleIndicatorItem != CalibrationRecordTestItemStatus.NotCalibration &&
                        IsPassDoubleIndicatorItem != CalibrationRecordTestItemStatus.Pass)
                    {
                        resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DOUBLEPOINTERPRESSUREGAUGETESTUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfOtherCheckWithCode, true)) + TestItemOfDoubleIndicatorWithCode.AdditionalNote);
                    }
                }
            }

            // Records the vacuum-direction result. It is not one of the statuses in
            // TestItemStatusList, so it is ANDed into the verdict separately at the end.
            bool flag2 = true;
            // A null PressureData skips this check, and flag2 then stays true.
            if (PressureData != null)
            {
                // A single failing vacuum-direction point is enough to fail the check. Only one
                // message line is added, however many points fail, and its text uses the remark
                // from the global dial gauge settings.
                if (PressureData.Where(spData => IsVacuumDirectionCheckPoint(spData)).Any(spData => !IsVacuumDirectionCheckPointPass(spData)))
                {
                    //个性化内容：仪表零位检查点不在正确方向上（应在真空方向上），应在测量点之前目视检查仪表零位是否能返回到零，如不能应予以更正。
                    flag2 = false;
                    string str = string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_VACUUMDIRECTIONINSPECTION_WITHTEXT"),
                        Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark);
                    resultMessage.AppendLine(str);
                }
            }

            #region 电接点压力表特有测试项

            // The contact items below run only when the UUT type id equals
            // ElectricContactPressureGauge. A null UUTType skips the whole block.
            if (UUTInfo.UUTType != null && UUTInfo.UUTType.UUTTypeID == (int)EnumPresSensorUUTType.ElectricContactPressureGauge)
            {
                //处理电接点压力表的电接点行程测试项（部分仪表无法调节电接点位置，所以没有该测试项）
                //true 才添加电接点误差
                if (Profile != null && Profile is Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile)
                {
                    // A contact-gauge profile that disables the contact point test item forces its
                    // status to NotCalibration, so the block below skips it. A profile of any
                    // other type leaves the status unchanged.
                    if (!(Profile as Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
                if (TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Appends the per-point deviation and gap failure lines returned by the
                    // contact calculation.
                    resultMessage.Append(CalculateAllElectricContactSetpoints());
                }

                if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationResistance())
                    {
                        resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTINSOLUTEDRESUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfInsulationResistanceWithCode, true)) + TestItemOfInsulationResistanceWithCode.AdditionalNote);
                    }
                }

                if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationStrength())
                    {
                        resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTINSULATIONSTRENGTHUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfInsulationStrengthWithCode, true)) + TestItemOfInsulationStrengthWithCode.AdditionalNote);
                    }
                }
            }
            #endregion

            // Runs after every item status has been updated and before the verdict is read from
            // TestItemStatusList.
            SetIsCalibrationDataPass();
            NoPassContent = resultMessage.ToString();

            // ReSharper disable SuspiciousTypeConversion.Global
            bool isPass = TestItemStatusList.All(
                                 b =>
                                 b == CalibrationRecordTestItemStatus.Pass ||
                                 b == CalibrationRecordTestItemStatus.NotCalibration);
            // ReSharper restore SuspiciousTypeConversion.Global
            isPass &= flag2;

            // The record passes only if every status in TestItemStatusList is Pass or
            // NotCalibration and the vacuum-direction check held. For example, statuses {Pass,
            // NotCalibration, UnPass} give UnPass. An InCalibration status also fails here, unlike
            // in GetIsDataCalcPass.
            if (isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isPass;
        }


        /// <summary>
        /// Looks only at the reading, tapped-changes and hysteresis statuses. Pass, NotCalibration
        /// and InCalibration are all accepted, so data that is still incomplete does not count as a
        /// failure.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            bool isPass = (new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfTappedChanges, TestItemOfHysteresisError })

                                 // ReSharper disable SuspiciousTypeConversion.Global
                                 .All(
                                     b =>
                                     b == CalibrationRecordTestItemStatus.Pass ||
                                     b == CalibrationRecordTestItemStatus.NotCalibration ||
                                     b == CalibrationRecordTestItemStatus.InCalibration);
            // ReSharper restore SuspiciousTypeConversion.Global

            var digitalDisplayedPressureGaugeInfo = UUTInfo as Calibration.UUTInfo.ElectricContactPressureGaugeInfo;
            // The contact reading status is added to the check only for DirectOperated electric
            // contact gauges. If UUTInfo is not an ElectricContactPressureGaugeInfo, the cast
            // gives null and the check is skipped.
            if (digitalDisplayedPressureGaugeInfo != null
                && digitalDisplayedPressureGaugeInfo.InstrumentType ==
                ElectricContactPressureGaugeType.DirectOperated)
            {
                isPass &= (new List<CalibrationRecordTestItemStatus>() { TestItemOfElectricContactReadingError })

                 // ReSharper disable SuspiciousTypeConversion.Global
                 .All(
                     b =>
                     b == CalibrationRecordTestItemStatus.Pass ||
                     b == CalibrationRecordTestItemStatus.NotCalibration ||
                     b == CalibrationRecordTestItemStatus.InCalibration);
                // ReSharper restore SuspiciousTypeConversion.Global
            }
            return isPass;
        }

        #region 电接点压力表特有计算

        //电接点误差
        public string CalculateAllElectricContactSetpoints()
        {
            // Collects one line per failing contact point. The string is returned to Calculate,
            // while the short summary goes into ElectricContactReadingErrorResultMessage.
            StringBuilder resultMessage = new StringBuilder();
            // Cleared so the summary is rebuilt from scratch. Every path below either appends to
            // it or sets it to "/".
            ElectricContactReadingErrorResultMessage = string.Empty;

            // Errors are computed only when at least one contact point exists and every point
            // reports ValidData. An empty list, or any invalid point, leads to the InCalibration
            // branch at the end.
            bool isSetElectricContactPress =
                ElectricContactPressureData.Count > 0 && ElectricContactPressureData.All(ecpData => ecpData.ValidData());
            //检查任务单中是否设置电接点压值(设置了才计算误差）
            if (isSetElectricContactPress)
            {
                foreach (var ecpData in ElectricContactPressureData)
                {
                    // Each point is calculated first so that its SetPointDeviation and
                    // DifferentialGap are current before the maxima are taken from them.
                    ecpData.Calculate();
                }

                var digitPressureGaugeInfo = UUTInfo as Calibration.UUTInfo.ElectricContactPressureGaugeInfo;
                // The range is the absolute span of the gauge. For example, Down 0 and Up 1.6 give
                // range 1.6, and the percent tolerances below are taken of this value.
                double range = Math.Abs(digitPressureGaugeInfo.Range.Up.P - digitPressureGaugeInfo.Range.Down.P);
                var currentProfile = Profile as Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile;
                // OptimizedMagnetism gauges use a two-sided band: the magnitude of the deviation
                // must lie between a lower limit (from ToleranceOfSetPointLrv) and an upper limit
                // (from ToleranceOfSetPointUrv). The other gauge types use only an upper limit
                // taken from the FS accuracy.
                if (digitPressureGaugeInfo.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                {
                    #region {1.设定点偏差 2.差值}
                    // These percent values apply only when Profile is not an
                    // ElectricContactPressureGaugeCalibrationProfile. Otherwise they are replaced
                    // by the profile's ToleranceInfo.
                    double tempToleranceOfElectricContactDifferentialGap = 3.5;
                    double tempToleranceOfElectricContactSetPointDeviationMegnetic = 0.5;
                    double tempToleranceOfElectricContactSetPointDeviation = 4.0;

                    if (Profile != null && Profile is Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile)
                    {
                        var tempProfile = Profile as Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile;
                        // A missing ToleranceInfo is replaced by a new default object stored on
                        // the profile, so the reads below do not hit null. The profile keeps this
                        // object afterwards.
                        if (tempProfile.ToleranceInfo == null) tempProfile.ToleranceInfo = new Cal2.DomainModel.Calibration.CalibrationPoint.ElectricContactPressureGaugeToleranceInfo();
                        tempToleranceOfElectricContactDifferentialGap = tempProfile.ToleranceInfo.ToleranceOfSwitch;
                        // The absolute value is taken, so the sign of the configured percent does
                        // not affect the band.
                        tempToleranceOfElectricContactSetPointDeviationMegnetic = Math.Abs(tempProfile.ToleranceInfo.ToleranceOfSetPointLrv);
                        tempToleranceOfElectricContactSetPointDeviation = Math.Abs(tempProfile.ToleranceInfo.ToleranceOfSetPointUrv);
                    }
                    //设定点偏差：绝对值容许误差=量程×UrvLrv% × 0.01，然后保留8位小数
                    ToleranceOfElectricContactSetPointDeviation = Math.Round(range * tempToleranceOfElectricContactSetPointDeviation * 0.01, 8);
                    //LRV偏差：绝对值容许误差=量程×UrvLrv% × 0.01，然后保留8位小数
                    ToleranceOfElectricContactSetPointDeviationMegnetic = Math.Round(range * tempToleranceOfElectricContactSetPointDeviationMegnetic * 0.01, 8);
                    //差值：绝对值容许误差=量程×差值% × 0.01，然后保留8位小数
                    ToleranceOfElectricContactDifferentialGap = Math.Round(range * tempToleranceOfElectricContactDifferentialGap * 0.01, 8);


                    // With the defaults and range 1.6, the upper limit is 1.6×4.0×0.01 = 0.064,
                    // the lower limit is 0.008 and the gap tolerance is 0.056. The two locals stay
                    // NaN when their side of the band has no values.
                    double realMaxElectricContactSetPointDeviationMegnetic = double.NaN;
                    double realMinElectricContactSetPointDeviation = double.NaN;

                    // Deviations are sorted into three lists: above the upper limit (list1), below
                    // the lower limit (list2) and inside the band (list3). Only the two
                    // out-of-band extremes are rounded to ReferenceDecimalDigits before they are
                    // compared.
                    List<double> tempSetPointDeviationList = ElectricContactPressureData.Select(ecpData => ecpData.SetPointDeviation).ToList();
                    List<double> filterDistList1 = tempSetPointDeviationList.Where((double value) => { return Math.Abs(value) > ToleranceOfElectricContactSetPointDeviation; }).ToList();
                    List<double> filterDistList2 = tempSetPointDeviationList.Where((double value) => { return Math.Abs(value) < ToleranceOfElectricContactSetPointDeviationMegnetic; }).ToList();
                    List<double> filterDistList3 = tempSetPointDeviationList.Where((double value) => { return Math.Abs(value) <= ToleranceOfElectricContactSetPointDeviation && Math.Abs(value) >= ToleranceOfElectricContactSetPointDeviationMegnetic; }).ToList();

                    //保留有效位数进行比较
                    if (filterDistList1.Count > 0)
                        realMaxElectricContactSetPointDeviationMegnetic = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(filterDistList1), ReferenceDecimalDigits);
                    if (filterDistList2.Count > 0)
                        realMinElectricContactSetPointDeviation = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMinValue(filterDistList2), ReferenceDecimalDigits);

                    // When both sides have outliers, the one that lies further outside its limit
                    // is reported. For example, with limits 0.008 and 0.064 and outliers 0.070 and
                    // 0.005, the excesses are 0.006 and 0.003, the difference is positive, and
                    // 0.070 is chosen.
                    if (!double.IsNaN(realMaxElectricContactSetPointDeviationMegnetic) && !double.IsNaN(realMinElectricContactSetPointDeviation))
                    {
                        //选择超过上限或下限距离最大的值作为设定点偏差
                        if (Math.Abs(realMaxElectricContactSetPointDeviationMegnetic) - ToleranceOfElectricContactSetPointDeviation - (ToleranceOfElectricContactSetPointDeviationMegnetic - Math.Abs(realMinElectricContactSetPointDeviation)) > 0)
                            MaxElectricContactSetPointDeviation = realMaxElectricContactSetPointDeviationMegnetic;
                        else
                            MaxElectricContactSetPointDeviation = realMinElectricContactSetPointDeviation;
                    }
                    else if (double.IsNaN(realMaxElectricContactSetPointDeviationMegnetic) && !double.IsNaN(realMinElectricContactSetPointDeviation))
                    {
                        // Only values below the lower limit exist, so the value picked from list2
                        // is reported.
                        MaxElectricContactSetPointDeviation = realMinElectricContactSetPointDeviation;

                    }
                    else if (!double.IsNaN(realMaxElectricContactSetPointDeviationMegnetic) && double.IsNaN(realMinElectricContactSetPointDeviation))
                    {
                        // Only values above the upper limit exist, so the value picked from list1
                        // is reported.
                        MaxElectricContactSetPointDeviation = realMaxElectricContactSetPointDeviationMegnetic;
                    }
                    else
                    {
                        // All values lie inside the band, so the value closest to its own limit is
                        // reported. For example, with limits 0.008 and 0.064, a maximum of 0.060
                        // and a minimum of 0.020 leave margins of 0.004 and 0.012, and 0.060 is
                        // chosen.
                        double realMaxElectricContactSetPointDeviationMegnetic1 = PressureDataCalculator.GetAbsMaxValue(filterDistList3);
                        double realMinElectricContactSetPointDeviation1 = PressureDataCalculator.GetAbsMinValue(filterDistList3);
                        if (ToleranceOfElectricContactSetPointDeviation - Math.Abs(realMaxElectricContactSetPointDeviationMegnetic1) - (Math.Abs(realMinElectricContactSetPointDeviation1) - ToleranceOfElectricContactSetPointDeviationMegnetic) < 0)
                            MaxElectricContactSetPointDeviation = realMaxElectricContactSetPointDeviationMegnetic1;
                        else
                            MaxElectricContactSetPointDeviation = realMinElectricContactSetPointDeviation1;
                    }


                    //差值
                    MaxElectricContactDifferentialGap = PressureDataCalculator.GetMaxAbsValue(ElectricContactPressureData.Select(ecpData => ecpData.DifferentialGap).ToList());

                    // Passing needs the reported deviation to lie inside the band and the largest
                    // differential gap to be no more than its tolerance. A gap failure therefore
                    // also fails this item.
                    if (Math.Abs(MaxElectricContactSetPointDeviation) >= ToleranceOfElectricContactSetPointDeviationMegnetic &&
                        Math.Abs(MaxElectricContactSetPointDeviation) <= ToleranceOfElectricContactSetPointDeviation &&
                        MaxElectricContactDifferentialGap <= ToleranceOfElectricContactDifferentialGap)
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.Pass;

                        ElectricContactReadingErrorResultMessage += Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.UnPass;
                        foreach (ElectricContactPressureGaugeSetPointData ecpData in ElectricContactPressureData)
                        {
                            // Only points whose own deviation lies outside the band are listed. A
                            // gap that is too large is reported separately further down.
                            if (Math.Abs(ecpData.SetPointDeviation) < ToleranceOfElectricContactSetPointDeviationMegnetic ||
                                Math.Abs(ecpData.SetPointDeviation) > ToleranceOfElectricContactSetPointDeviation)
                            {
                                resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTSETPOINTERROR_WITHTEXT"), ToleranceOfElectricContactSetPointDeviationStr, ecpData.SetPointDeviation + (ecpData.TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Range.Unit.Name, GetCalItemSettingTxt(TestItemOfElectricContactReadingErrorWithCode, true)));
                            }
                        }
                        // The summary shows the deviation tolerance and the reported maximum
                        // deviation, both through their string properties.
                        ElectricContactReadingErrorResultMessage += Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTOLERANCE") + ":" + ToleranceOfElectricContactSetPointDeviationStr + "  " + Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_SETPOINTERROR") + ":" + MaxElectricContactSetPointDeviationStr;
                    }

                    #endregion

                }
                else
                {
                    //设定点偏差
                    ToleranceOfElectricContactSetPointDeviation =
                        ToleranceOfElectricContactDifferentialGap = Math.Round(range * digitPressureGaugeInfo.Accuracy.FSPercent * 0.01, 8);
                    //保留有效位数比较
                    MaxElectricContactSetPointDeviation = DecimalDigitsRound.RoundDouble(
                        PressureDataCalculator.GetAbsMaxValue(
                            ElectricContactPressureData.Select(ecpData => ecpData.SetPointDeviation).ToList()),
                        ReferenceDecimalDigits);
                    //差值
                    MaxElectricContactDifferentialGap = DecimalDigitsRound.RoundDouble(
                        PressureDataCalculator.GetMaxAbsValue(
                            ElectricContactPressureData.Select(ecpData => ecpData.DifferentialGap).ToList()),
                        ReferenceDecimalDigits);

                    // In this branch both tolerances were set above to the same value, range ×
                    // FSPercent × 0.01, rounded to 8 places. For example, 1.6 × 1.6 × 0.01 =
                    // 0.0256. Passing needs the magnitude of the maximum deviation and the maximum
                    // gap to stay within it, both rounded to ReferenceDecimalDigits.
                    if (Math.Abs(MaxElectricContactSetPointDeviation) <= ToleranceOfElectricContactSetPointDeviation && MaxElectricContactDifferentialGap <= ToleranceOfElectricContactDifferentialGap)
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.Pass;

                        ElectricContactReadingErrorResultMessage += Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.UnPass;
                        foreach (ElectricContactPressureGaugeSetPointData ecpData in ElectricContactPressureData)
                        {
                            // Here only the upper limit applies, so a point is listed only when
                            // its deviation is too large.
                            if (Math.Abs(ecpData.SetPointDeviation) > ToleranceOfElectricContactSetPointDeviation)
                            {
                                resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTSETPOINTERROR_WITHTEXT"), ToleranceOfElectricContactSetPointDeviationStr, ecpData.SetPointDeviation + (ecpData.TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Range.Unit.Name, GetCalItemSettingTxt(TestItemOfElectricContactReadingErrorWithCode, true)));
                            }
                        }
                        ElectricContactReadingErrorResultMessage += Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTOLERANCE") + ":" + ToleranceOfElectricContactSetPointDeviationStr + "  " + Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_SETPOINTERROR") + ":" + MaxElectricContactSetPointDeviationStr;
                    }
                }

                #region 回差
                // The gap gets its own status after either branch, compared against the gap
                // tolerance chosen by that branch.
                if (MaxElectricContactDifferentialGap > ToleranceOfElectricContactDifferentialGap)
                {
                    TestItemOfElectricContactDifferentialGapError = CalibrationRecordTestItemStatus.UnPass;
                    foreach (ElectricContactPressureGaugeSetPointData vm in ElectricContactPressureData)
                    {
                        if (Math.Abs(vm.DifferentialGap) > ToleranceOfElectricContactDifferentialGap)
                        {
                            resultMessage.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTSWITCHERROR_WITHTEXT"), ToleranceOfElectricContactDifferentialGapStr, vm.DifferentialGapStr + (vm.TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ElectricContactPressureGaugeInfo).Range.Unit.Name, GetCalItemSettingTxt(TestItemOfElectricContactReadingErrorWithCode, true)));
                        }
                    }
                    // Inserts a separator only when the summary already holds text, so the gap
                    // part does not run into the deviation part.
                    if (!string.IsNullOrEmpty(ElectricContactReadingErrorResultMessage)) ElectricContactReadingErrorResultMessage += "  ";

                    ElectricContactReadingErrorResultMessage += Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEADBANDTORRENCE") + ":" + ToleranceOfElectricContactDifferentialGapStr + "  " + Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SWITCHERROR") + ":" + MaxElectricContactDifferentialGapStr;
                }
                else
                {
                    TestItemOfElectricContactDifferentialGapError = CalibrationRecordTestItemStatus.Pass;
                }
                #endregion
            }
            else
            {
                // Without a complete set of valid contact points, the item stays InCalibration,
                // which GetIsDataCalcPass accepts, and the summary shows "/".
                TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                ElectricContactReadingErrorResultMessage = "/";
            }

            string tempResultMessage = resultMessage.ToString();
            return tempResultMessage;
        }


        #endregion

        /// <summary>
        /// Prepares the UUT and every set-point record before calculation. The cast assumes UUTInfo
        /// is a DialPressureGaugeInfo.
        /// </summary>
        public override void AssignmentData()
        {
            var dialPressureGaugeInfo = UUTInfo as Calibration.UUTInfo.DialPressureGaugeInfo;
            // An estimated accuracy of zero is treated as unset and replaced with the global dial
            // gauge default. This happens before the null-data return, so the default is filled in
            // even when there are no points.
            if (dialPressureGaugeInfo.EstimatedAccuracy == 0)
                dialPressureGaugeInfo.EstimatedAccuracy = DomainModel.TestConfiguration.GlobalParam.Instance.
                    DialPressureGauge.DefaultEstimatedAccuracy;

            // A null PressureData returns at once, so the contact points are not assigned either.
            if (PressureData == null) return;

            // The foreach casts every element to RoundTripDialPressureGaugeSetPointData. An
            // element of any other type would throw InvalidCastException.
            foreach (RoundTripDialPressureGaugeSetPointData spData in PressureData)
            {
                spData.AssignmentData();
            }

            // ReSharper disable once MergeSequentialChecks
            if (ElectricContactPressureData == null) return;
            // Contact points are assigned only after the pressure points, and only when their list
            // is not null.
            foreach (ElectricContactPressureGaugeSetPointData ecpData in ElectricContactPressureData)
            {
                ecpData.AssignmentData();
            }
        }

    }

}
