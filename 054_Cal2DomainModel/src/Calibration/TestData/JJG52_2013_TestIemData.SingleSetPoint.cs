/*
 * Computes and judges the readings of a pressure gauge calibration record, one set point at a
 * time. Round-trip dial points get a reading error, hysteresis and tapping change against a
 * tolerance worked out from the accuracy grade. Electric-contact points get switching deviations
 * and a differential gap against a tolerance based on the full span. DataMapping links each point
 * back to this record. InitialSingleSetPoint clears a point, and CalculateSingleSetPoint fills it
 * in and always ends by refreshing the record-level data status. The test item statuses act as
 * shared switches: they decide which readings a point must have and which checks run. IsPass then
 * folds those statuses and the vacuum-side points into TestResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Utils.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using System.Linq;
using System.Diagnostics;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        /// <summary>
        /// Backing field for IsReadingErrorPass; SetIsCalibrationDataPass reads it through the
        /// property.
        /// </summary>
        private bool _IsReadingErrorPass;

        /// <summary>
        /// Backing field for IsTappedErrorPass, the second of the three flags combined in
        /// SetIsCalibrationDataPass.
        /// </summary>
        private bool _IsTappedErrorPass;

        /// <summary>
        /// Backing field for IsHysteresisErrorPass, the third flag combined in
        /// SetIsCalibrationDataPass.
        /// </summary>
        private bool _IsHysteresisErrorPass;

        /// <summary>
        /// Keeps its last value when the data is invalid, because SetIsCalibrationDataPass changes
        /// only the status in that case.
        /// </summary>
        private bool _isCalibrationDataPass;

        /// <summary>
        /// Three-way counterpart of the bool: Pass, UnPass, or InCalibration while the data is not
        /// yet valid.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus;

        /// <summary>
        /// The statuses of the record's test items, which its validity, result and pass checks read:
        /// the visual checks, the reading, tapping and hysteresis errors and the other checks, and
        /// for an electric-contact gauge the contact reading error and the insulation items (as the
        /// JJG 49 and ISO 17025 dial gauge records list theirs).
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // Each access builds a new list, so callers that index it in a loop rebuild it on
            // every access.
            get
            {
                List<CalibrationRecordTestItemStatus> statusList = new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicatorSmothness,
                    TestItemOfIsPassZeroError,
                    TestItemOfReadingError,
                    TestItemOfTappedChanges,
                    TestItemOfHysteresisError,
                    TestItemOfOtherCheck
                };
                // The three contact and insulation items count only when the gauge type ID is the
                // electric-contact pressure gauge; a null UUTType leaves the list at seven items.
                if (UUTInfo.UUTType != null && UUTInfo.UUTType.UUTTypeID == (int)EnumPresSensorUUTType.ElectricContactPressureGauge)
                {
                    statusList.Add(TestItemOfElectricContactReadingError);
                    statusList.Add(TestItemOfInsulationResistance);
                    statusList.Add(TestItemOfInsulationStrength);
                }
                return statusList;
            }
        }

        /// <summary>
        /// The visual checks (appearance, pointer smoothness, zero error), which decide whether the
        /// readings need checking at all.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            // Returns a new three-item list on every call, so callers can change it without
            // touching the record.
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicatorSmothness,
                    TestItemOfIsPassZeroError
                };
            }
        }

        /// <summary>
        /// 決定誤差計算小數位進位
        /// </summary>
        public int DoubleToleranceDecimalDigits { get; set; }

        /// <summary>
        /// 決定誤差顯示小數位數
        /// </summary>
        public int StringToleranceDecimalDigits { get; set; }

        /// <summary>
        /// 計算方法（校後或開根號）
        /// </summary>
        public CalculationMethod CalculationMethod { get; set; }

        /// <summary>
        /// 計算方法（對於基本誤差）
        /// </summary>
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue { get; set; }

        /// <summary>
        /// Each of the three handlers runs Process only after its own CanProcess agrees, and both
        /// get a null argument. The order is 0, 90, then the combined maximum reading error.
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            if (MaxReadingError0SymbolHandler.CanProcess(null))
                MaxReadingError0SymbolHandler.Process(null);
            if (MaxReadingError90SymbolHandler.CanProcess(null))
                MaxReadingError90SymbolHandler.Process(null);
            if (MaxReadingErrorSymbolHandler.CanProcess(null))
                MaxReadingErrorSymbolHandler.Process(null);
        }

        /// <summary>
        /// 判斷校驗數據是否合格
        /// </summary>
        /// <returns>判斷結果</returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Any item status other than NotCalibration or Pass, such as UnPass or InCalibration,
            // makes the whole record fail. Skipped items are ignored.
            bool notPass = false;
            for (int i = 0; i < this.TestItemStatusList.Count; i++)
            {
                if (this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration
                    && this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    notPass = true;
                    break;
                }
            }

            // This runs only when the item statuses are all clean. The vacuum-side points are
            // judged by their own pass rule, so one failing vacuum point fails the record even
            // though its errors are never computed.
            if (!notPass && this.PressureData != null && this.PressureData.Where(spData => this.IsVacuumDirectionCheckPoint(spData)).Any(spData => !IsVacuumDirectionCheckPointPass(spData)))
            {
                notPass = true;
            }

            // The result is stored in TestResult as well as returned, so IsPass must be called
            // again after any data changes.
            this.TestResult = notPass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return this.TestResult;
        }

        /// <summary>
        /// 取得未通過項目
        /// </summary>
        /// <returns>未通過項目</returns>
        public override string GetNoPassItem()
        {
            // Returns NoPassContent as it stands; nothing here builds or refreshes it.
            return this.NoPassContent;
        }

        /// <summary>
        /// 數據關聯
        /// </summary>
        public override void DataMapping()
        {
            // Each set point gets a back-reference to this record, so it can read the record's
            // settings. Both collections are optional, and a null one is skipped.
            if (this.PressureData != null)
            {
                foreach (RoundTripDialPressureGaugeSetPointData spData in this.PressureData)
                {
                    spData.TestData = this;
                }
            }
            if (this.ElectricContactPressureData != null)
            {
                foreach (ElectricContactPressureGaugeSetPointData spData in this.ElectricContactPressureData)
                    spData.TestData = this;
            }
        }

        /// <summary>
        /// A point is valid when none of the readings it needs is NaN. Which readings it needs
        /// depends on the enabled test items. For example, with tapping changes and hysteresis both
        /// enabled, a dial point needs seven values: the set point, the up-stroke reference, tapped
        /// and untapped readings, and the three down-stroke ones.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            List<double> validValues = new List<double>();
            // This is an exact type match, so a subclass of either set point type matches neither
            // branch.
            if (spData.GetType() == typeof(RoundTripDialPressureGaugeSetPointData))
            {
                RoundTripDialPressureGaugeSetPointData temp = spData as RoundTripDialPressureGaugeSetPointData;
                validValues.Add(temp.CalibrationPoint.SetPoint);
                validValues.Add(temp.AscRefValue);
                validValues.Add(temp.AscTappedValue);
                // An untapped reading is required only when the tapping-change item is active.
                if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    validValues.Add(temp.AscNotTappedValue);
                }

                // Down-stroke readings are required only when hysteresis is measured. Without it,
                // a dial point can be valid with up-stroke data alone.
                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    validValues.Add(temp.DescRefValue);
                    validValues.Add(temp.DescTappedValue);
                    if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        validValues.Add(temp.DescNotTappedValue);
                    }
                }
            }

            if (spData.GetType() == typeof(ElectricContactPressureGaugeSetPointData))
            {
                // A skipped contact reading item makes every contact point count as valid,
                // whatever its data.
                if (this.TestItemOfElectricContactReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    return true;
                ElectricContactPressureGaugeSetPointData temp = spData as ElectricContactPressureGaugeSetPointData;
                validValues.Add(temp.CalibrationPoint.SetPoint);
                validValues.Add(temp.AscSwitchingValue);
                validValues.Add(temp.DescSwitchingValue);
            }

            // InitialSingleSetPoint fills empty readings with NaN, so this check is what tells a
            // blank point from a measured one.
            return !PressureDataCalculator.ContainNaN(validValues);
        }
        
        /// <summary>
        /// Returns the permissible error in pressure units: the absolute span times the chosen
        /// percentage divided by 100. For example, a 0 to 2.5 range with a 1.6 percentage gives 2.5
        /// × 1.6 × 0.01 = 0.04.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // 得到 “壓力式真空表UUTInfo”                     
            PressureGaugeInfo vacuumGaugeInfo = this.UUTInfo as PressureGaugeInfo;
            //壓力表依公式計算容許誤差
            DialAccuracyGradesSetting dialAccuracyGradesSetting = AccuracyGrades as DialAccuracyGradesSetting;

            // The tolerance percentage for the lower 90% of the range comes from the accuracy
            // grade settings, based on the gauge's full-scale percentage.
            double toleranceOf0To90Percent = dialAccuracyGradesSetting.GetAccuracyTolerance0_90(vacuumGaugeInfo.Accuracy.FSPercent, vacuumGaugeInfo);

            // When the global flag is set, the upper band reuses the lower band's percentage, and
            // the 90 to 100 percent grade is not consulted.
            double toleranceOf90To100Percent = GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate
                            ? toleranceOf0To90Percent
                            : dialAccuracyGradesSetting.GetAccuracyTolerance90_100(vacuumGaugeInfo.Accuracy.FSPercent);

            // This starting value is always overwritten further down by one of the two band
            // tolerances.
            double accuracyPercent = vacuumGaugeInfo.Accuracy.FSPercent;
            // Decides the band for ordinary points; the exact-90% case below can override it.
            bool isWithinRangeOf90Percent = vacuumGaugeInfo.Range.IsWithin90(spData.CalibrationPoint.SetPoint);

            // 設定點剛好在量程 90% 時，依設定決定採用 0% – 90% 或 90% – 100% 的容許誤差
            bool isPointAt90Percent = false;
            //如果壓力開關是"組壓力計"
            if (vacuumGaugeInfo.Range.RangeType == PressureRangeType.Vacuum)
            {
                // For a vacuum range, the set point's magnitude is compared with 0.9 times the
                // span. Casting to decimal rounds each double to at most 15 significant digits, so
                // tiny binary differences in the product do not break the equality.
                isPointAt90Percent = (decimal)Math.Abs(spData.CalibrationPoint.SetPoint) == (decimal)(vacuumGaugeInfo.Range.GetSpan() * 0.9);
            }
            //如果壓力開關是"正壓力計"或"雙向壓力計"
            else if (vacuumGaugeInfo.Range.RangeType == PressureRangeType.Positive ||
                vacuumGaugeInfo.Range.RangeType == PressureRangeType.Bidirectional)
            {
                // For positive and bidirectional ranges, the offset from the lower limit is
                // compared instead. For example, with a lower limit of -0.1 and a span of 1.0, a
                // set point of 0.8 gives 0.9 and counts as the 90% point.
                isPointAt90Percent = (decimal)(spData.CalibrationPoint.SetPoint - vacuumGaugeInfo.Range.Down.P) == (decimal)(vacuumGaugeInfo.Range.GetSpan() * 0.9);
            }

            if (isPointAt90Percent)
            {
                // A point exactly at 90% goes to the 90 to 100 percent band only when the global
                // flag asks for it. Otherwise it keeps the 0 to 90 percent tolerance.
                isWithinRangeOf90Percent = !GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent;
            }

            accuracyPercent = (isWithinRangeOf90Percent) ? toleranceOf0To90Percent : toleranceOf90To100Percent;

            return Math.Abs(vacuumGaugeInfo.Range.Up.P - vacuumGaugeInfo.Range.Down.P) * accuracyPercent * 0.01;
        }

        /// <summary>
        /// 初始化單個設定點計算結果
        /// </summary>
        /// <param name="spData">設定點數據</param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Resets a point to its blank state. NaN readings make ValidSingleSetPoint fail, and a
            // null Passed leaves the point unjudged until it is calculated again.
            if (spData.GetType() == typeof(RoundTripDialPressureGaugeSetPointData))
            {
                RoundTripDialPressureGaugeSetPointData currentData = spData as RoundTripDialPressureGaugeSetPointData;
                currentData.IsValidData = currentData.Passed = null;
                currentData.AscRefValue = currentData.DescRefValue = currentData.AscNotTappedRefValue = currentData.DescNotTappedRefValue
                    = currentData.AscNotTappedValue = currentData.AscTappedValue = currentData.DescNotTappedValue = currentData.DescTappedValue
                    = currentData.AscTappedChangeValue = currentData.DescTappedChangeValue = double.NaN;
                currentData.ToleranceOfReading = currentData.ToleranceOfTappedChanges = currentData.ToleranceOfHysteresisError = double.NaN;
                currentData.ReadingError = currentData.TappedChanges = currentData.HysteresisError = double.NaN;
                // The display string is cleared along with the numbers, so no stale error shows
                // for a reset point.
                currentData.ReadingErrorString = string.Empty;
            }
            else if (spData.GetType() == typeof(ElectricContactPressureGaugeSetPointData))
            {
                ElectricContactPressureGaugeSetPointData currentData = spData as ElectricContactPressureGaugeSetPointData;
                currentData.IsValidData = currentData.Passed = null;
                // Only the switching readings and the values derived from them are reset. The set
                // point itself stays as it is.
                currentData.AscSwitchingValue 
                    = currentData.DescSwitchingValue = double.NaN;
                currentData.AscSetPointDeviation = currentData.DescSetPointDeviation = double.NaN;
                currentData.DifferentialGap = double.NaN;
            }
        }

        /// <summary>
        /// Returns true when every check that ran passed, or when the point needs no calculation.
        /// It returns false for failed checks or invalid data. Either way, the finally block
        /// refreshes the record's data status.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            //得到返回結果
            List<bool> resultList = new List<bool>();

            try
            {
                if (spData.GetType() == typeof(RoundTripDialPressureGaugeSetPointData))
                {
                    RoundTripDialPressureGaugeSetPointData temp = spData as RoundTripDialPressureGaugeSetPointData;

                    //壓力表真空段
                    if (this.IsVacuumDirectionCheckPoint(temp))
                    {
                        // Vacuum-side points have no reading error, hysteresis or tolerance. Old
                        // results are cleared, and the point passes or fails by the vacuum check
                        // alone. Even a failing point returns true here.
                        temp.ReadingError = temp.TappedChanges = temp.HysteresisError = temp.ToleranceOfHysteresisError = temp.ToleranceOfTappedChanges = temp.ToleranceOfReading = double.NaN;
                        temp.ReadingErrorString = string.Empty;
                        temp.Passed = IsVacuumDirectionCheckPointPass(temp);
                        // Recomputes the record-wide errors right away, because this branch
                        // returns before the shared call further down.
                        this.CalculateAllSetpointsError();
                        return true;
                    }

                    //[初校20130528]　有輕敵項目，不做示值誤差項目
                    //[初校20130528]　做了示值誤差項目，但是軟體里不致能項次
                    if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // With the reading error item off, nothing is computed, the point's Passed
                        // state is left as it was, and the call still counts as success.
                        return true;
                    }

                    //壓力式開關UUTInfo
                    PressureGaugeInfo pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    //示值修正值與公差計算
                    temp.ToleranceOfReading = TruncateToleranceToDecimalPlaces(Math.Round(spData.GetTolerance(), 8), this.DoubleToleranceDecimalDigits);
                    // The tolerance is rounded to 8 places before
                    // TruncateToleranceToDecimalPlaces, so binary noise such as 0.0399999999997 is
                    // first turned into 0.04 rather than being cut down to 0.039. The string is
                    // padded with zeros to the display digit count.
                    temp.ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(
                            temp.ToleranceOfReading, this.StringToleranceDecimalDigits);
                    // 正壓力表有止銷且設定點為 0 時 ToleranceOfReadingString 不加"±"
                    if (pressureGaugeInfo.StopPin && pressureGaugeInfo.Range.RangeType == PressureRangeType.Positive && spData.SetPoint == 0)
                    {
                        // On a positive gauge with a stop pin, the zero point's tolerance is
                        // one-sided, so Substring(1) drops the leading "±" added above.
                        temp.ToleranceOfReadingString = temp.ToleranceOfReadingString.Substring(1);
                    }
                    // 變差
                    temp.ToleranceOfHysteresisError = Math.Abs(temp.ToleranceOfReading);
                    // 輕敵位移
                    temp.ToleranceOfTappedChanges = TruncateToleranceToDecimalPlaces(Math.Round(temp.ToleranceOfHysteresisError / 2, 8), this.DoubleToleranceDecimalDigits);

                    // With the approved-value method, all four reference values are replaced by
                    // the nominal set point, so the reference readings do not affect the errors.
                    bool isApplyApprovedValueCalculation = (this.CalculationMethod == CalculationMethod.ApprovedValue);
                    // When this option is chosen, only the tapped errors compete for the up-stroke
                    // and down-stroke reading errors, and the untapped errors are still computed
                    // and stored.
                    bool isTestItemOfNotTappedReadingError = this.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.TestItemOfNotTappedReadingError;

                    double ascRefValue = isApplyApprovedValueCalculation ? temp.CalibrationPoint.SetPoint : temp.AscRefValue;
                    double descRefValue = isApplyApprovedValueCalculation ? temp.CalibrationPoint.SetPoint : temp.DescRefValue;

                    // The untapped references come from accessor methods, unlike the tapped ones,
                    // which are read as plain properties.
                    double ascNotTappedRefValue = isApplyApprovedValueCalculation ? temp.CalibrationPoint.SetPoint : temp.GetAscNotTappedRefValue();
                    double descNotTappedRefValue = isApplyApprovedValueCalculation ? temp.CalibrationPoint.SetPoint : temp.GetDescNotTappedRefValue();

                    // The cast result is used without a null check, so this path expects a
                    // PressureCalibrationProfile.
                    PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
                    // The altitude correction is evaluated at the mean of the up and down
                    // references and rounded to the error digits. It is then added to each reading
                    // error after that error has been rounded.
                    if (!profile.IsEnableAltitudeCorrection)
                        temp.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0.0, this.ErrorDecimalDigits);
                    else
                    {
                        // 傳進來的壓力設定值應該包含高度差修正值
                        // 考慮到防呆，顯示、運算都使用這個高度差修正值
                        temp.AltitudeCorrection = DecimalDigitsRound.RoundDouble(
                            (double)profile.CalAltitudeDiffCorrectionValue((ascRefValue + descRefValue) / 2, pressureGaugeInfo.Range.Unit.Name),
                            this.ErrorDecimalDigits
                        );
                    }

                    // When tapping changes are not tested, all three up-stroke errors share one
                    // value: the tapped reading minus the rounded reference, plus the altitude
                    // correction. The down-stroke errors work the same way. For example, 1.003
                    // against a reference of 1.000, with no correction, gives 0.003.
                    temp.AltitudeCorrectionString = DecimalDigitsRound.Round(temp.AltitudeCorrection, this.ErrorDecimalDigits);

                    //[初校20130528]　當作非輕敵時「無輕敵值」的計算方法有問題
                    if (this.TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        //升壓修正值計算
                        // 加上高度差修正值
                        temp.AscReadingError = temp.AscNotTappedReadingError = temp.AscTappedReadingError = DecimalDigitsRound.RoundDouble(temp.AscTappedValue - DecimalDigitsRound.RoundDouble(ascRefValue, this.ReferenceDecimalDigits), this.ErrorDecimalDigits) + temp.AltitudeCorrection;
                        //降壓修正值計算
                        // 加上高度差修正值
                        temp.DescReadingError = temp.DescNotTappedReadingError = temp.DescTappedReadingError = DecimalDigitsRound.RoundDouble(temp.DescTappedValue - DecimalDigitsRound.RoundDouble(descRefValue, this.ReferenceDecimalDigits), this.ErrorDecimalDigits) + temp.AltitudeCorrection;
                    }
                    else
                    {
                        // 升壓無輕敲值
                        // 加上高度差修正值
                        temp.AscNotTappedReadingError = DecimalDigitsRound.RoundDouble(temp.AscNotTappedValue - DecimalDigitsRound.RoundDouble(ascNotTappedRefValue, this.ReferenceDecimalDigits), this.ErrorDecimalDigits) + temp.AltitudeCorrection;
                        // 升壓有輕敲值
                        // 加上高度差修正值
                        temp.AscTappedReadingError = DecimalDigitsRound.RoundDouble(temp.AscTappedValue - DecimalDigitsRound.RoundDouble(ascRefValue, this.ReferenceDecimalDigits), this.ErrorDecimalDigits) + temp.AltitudeCorrection;
                        // 無輕敲值誤差和有輕敲值誤差求絕對值最大的作爲該示值點誤差
                        List<double> ascErrorValueList
                            = !isTestItemOfNotTappedReadingError ? new List<double>() {
                            temp.AscNotTappedReadingError, temp.AscTappedReadingError
                        } : new List<double> { temp.AscTappedReadingError };
                        // Both untapped and tapped errors include the altitude correction.
                        // GetAbsMaxValue picks from the list built above, so with the not-tapped
                        // option only the tapped error can become the up-stroke reading error.
                        temp.AscReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(ascErrorValueList), this.ErrorDecimalDigits);
                        // 降壓無輕敲值
                        // 加上高度差修正值
                        temp.DescNotTappedReadingError = DecimalDigitsRound.RoundDouble(temp.DescNotTappedValue - DecimalDigitsRound.RoundDouble(descNotTappedRefValue, this.ReferenceDecimalDigits), this.ErrorDecimalDigits) + temp.AltitudeCorrection;
                        // 降壓有輕敲值
                        // 加上高度差修正值
                        temp.DescTappedReadingError = DecimalDigitsRound.RoundDouble(temp.DescTappedValue - DecimalDigitsRound.RoundDouble(descRefValue, this.ReferenceDecimalDigits), this.ErrorDecimalDigits) + temp.AltitudeCorrection;
                        // 無輕敲值誤差和有輕敲值誤差求絕對值最大的作爲該示值點誤差
                        List<double> descErrorValueList
                            = !isTestItemOfNotTappedReadingError ? new List<double>() {
                            temp.DescNotTappedReadingError, temp.DescTappedReadingError
                        } : new List<double> { temp.DescTappedReadingError };
                        // The down-stroke error is chosen by the same rule as the up-stroke one,
                        // from its own pair of errors.
                        temp.DescReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(descErrorValueList), this.ErrorDecimalDigits);
                    }

                    // The corrected values are the error plus the nominal set point, rounded to
                    // the gauge's digits. For example, an error of 0.003 at set point 1.0 gives
                    // 1.003.
                    temp.AscNotTappedCorrectionValue = DecimalDigitsRound.RoundDouble(temp.AscNotTappedReadingError + temp.SetPoint, this.UUTDecimalDigits);
                    temp.AscTappedCorrectionValue = DecimalDigitsRound.RoundDouble(temp.AscTappedReadingError + temp.SetPoint, this.UUTDecimalDigits);
                    temp.DescNotTappedCorrectionValue = DecimalDigitsRound.RoundDouble(temp.DescNotTappedReadingError + temp.SetPoint, this.UUTDecimalDigits);
                    temp.DescTappedCorrectionValue = DecimalDigitsRound.RoundDouble(temp.DescTappedReadingError + temp.SetPoint, this.UUTDecimalDigits);

                    // 升壓和降壓的取絕對值最大，
                    // 如果發生絕對值最大到負的，表示升壓最大取降壓，但是修約仍需照原公式。
                    // 也就是說小-&gt;大哪個數字比較大，且數值中間差異太大時，校驗值會因修約誤差減少其幾分之一
                    bool foundMaxReadingErrorNegativeSymbol = false;
                    // The final reading error is the larger-magnitude value of the up and down
                    // errors. The ref flag returned with it decides whether the display string's
                    // leading sign is swapped for a plus-minus.
                    temp.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { temp.AscReadingError, temp.DescReadingError }, ref foundMaxReadingErrorNegativeSymbol);
                    if (foundMaxReadingErrorNegativeSymbol)
                        temp.ReadingErrorString = this.ReplaceLeftSymbolWithPlusMinus(temp.ReadingErrorString);

                    // The check compares against the truncated tolerance, so a value equal to it
                    // passes.
                    resultList.Add(Math.Abs(temp.ReadingError) <= temp.ToleranceOfReading);

                    //升降壓修正值變差計算
                    if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // Hysteresis is the up-to-down tapped reading difference minus the
                        // matching reference difference. The altitude correction cancels out and
                        // is left out. For example, readings of 1.003 and 0.998 with references of
                        // 1.000 and 0.999 give |0.005 − 0.001| = 0.004.
                        temp.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(temp.AscTappedValue - temp.DescTappedValue - (DecimalDigitsRound.RoundDouble(ascRefValue, this.ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(descRefValue, this.ReferenceDecimalDigits))), this.ErrorDecimalDigits);
                        // The hysteresis limit equals the magnitude of the reading tolerance; the
                        // tapping limit is half of it.
                        resultList.Add(temp.HysteresisError <= temp.ToleranceOfHysteresisError);
                    }

                    //升降壓修正值輕敲位移計算
                    if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        //不含高度差修正值
                        double ascAltitude = DecimalDigitsRound.RoundDouble(ascRefValue, this.ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(ascNotTappedRefValue, this.ReferenceDecimalDigits);
                        //不含高度差修正值
                        double descAltitude = DecimalDigitsRound.RoundDouble(descRefValue, this.ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(descNotTappedRefValue, this.ReferenceDecimalDigits);

                        // The tapping change is the tapped reading minus the untapped one, minus
                        // any drift between the two references. For example, 1.003 and 1.001 with
                        // equal references give 0.002.
                        temp.AscTappedChangeValue = DecimalDigitsRound.RoundDouble(temp.AscTappedValue - temp.AscNotTappedValue - ascAltitude, this.ErrorDecimalDigits);
                        temp.DescTappedChangeValue = DecimalDigitsRound.RoundDouble(temp.DescTappedValue - temp.DescNotTappedValue - descAltitude, this.ErrorDecimalDigits);

                        // The global option stores magnitudes. Without it, the sign is kept, and
                        // the pass check below uses the magnitude anyway.
                        if (GlobalParam.Instance.EnableAbsoluteValueOfTappedChang)
                        {
                            temp.AscTappedChangeValue = Math.Abs(temp.AscTappedChangeValue);
                            temp.DescTappedChangeValue = Math.Abs(temp.DescTappedChangeValue);
                        }

                        //升降壓修正值輕敲位移取較大值
                        temp.TappedChanges = PressureDataCalculator.GetAbsMaxValue(new List<double> { temp.AscTappedChangeValue, temp.DescTappedChangeValue });

                        // For example, a reading tolerance of 0.04 gives a tapping limit of 0.02,
                        // so a tapping change of 0.002 passes.
                        resultList.Add(Math.Abs(temp.TappedChanges) <= temp.ToleranceOfTappedChanges);
                    }

                    // Passed is cleared before the record-wide recalculation, so a point that
                    // turns out to be invalid is left unjudged, with null rather than a stale
                    // result.
                    temp.Passed = null;
                    // The record-wide errors are refreshed even when this point then fails
                    // validation and returns false.
                    this.CalculateAllSetpointsError();
                    if (!this.ValidSingleSetPoint(spData))
                        return false;

                    // The point passes only if every check that ran passed. The reading check
                    // always runs here, so the list is never empty.
                    temp.Passed = resultList.All((b) =>
                    {
                        return b;
                    });
                }

                //電接壓力表
                else if (spData.GetType() == typeof(ElectricContactPressureGaugeSetPointData))
                {
                    // With the contact item off, contact points are neither validated nor
                    // computed.
                    if (this.TestItemOfElectricContactReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                        return true;

                    // Unlike the dial branch, validity is checked before anything is computed, so
                    // an incomplete contact point keeps its previous derived values.
                    if (!this.ValidSingleSetPoint(spData))
                        return false;

                    // The cast result is used without a null check, so the record's gauge info
                    // must be ElectricContactPressureGaugeInfo here.
                    ElectricContactPressureGaugeInfo vacuumGaugeInfo = this.UUTInfo as ElectricContactPressureGaugeInfo;
                    ElectricContactPressureGaugeSetPointData temp = spData as ElectricContactPressureGaugeSetPointData;

                    // The altitude correction is evaluated at the nominal set point and rounded to
                    // the reference digits, not the error digits used for dial points.
                    PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
                    if (!profile.IsEnableAltitudeCorrection)
                        temp.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0.0, this.ReferenceDecimalDigits);
                    else
                    {
                        // 傳進來的壓力設定值應該包含高度差修正值
                        // 考慮到防呆，顯示、運算都使用這個高度差修正值
                        temp.AltitudeCorrection = DecimalDigitsRound.RoundDouble(
                            (double)profile.CalAltitudeDiffCorrectionValue(
                                    temp.CalibrationPoint.SetPoint, vacuumGaugeInfo.Range.Unit.Name),
                            this.ReferenceDecimalDigits
                        );
                    }

                    // The correction string is rounded with the same reference digits as the
                    // correction value itself.
                    temp.AltitudeCorrectionString = DecimalDigitsRound.Round(temp.AltitudeCorrection, this.ReferenceDecimalDigits);

                    // 升壓設定點偏差: 升壓接點值 - 壓力測試點
                    temp.AscSetPointDeviation = DecimalDigitsRound.RoundDouble45(temp.AscSwitchingValue - temp.CalibrationPoint.SetPoint, this.ReferenceDecimalDigits);
                    // The correction is added after rounding, so each deviation carries the full
                    // rounded correction.
                    temp.AscSetPointDeviation += temp.AltitudeCorrection;
                    // 降壓設定點偏差: 降壓接點值 - 壓力測試點
                    temp.DescSetPointDeviation = DecimalDigitsRound.RoundDouble45(temp.DescSwitchingValue - temp.CalibrationPoint.SetPoint, this.ReferenceDecimalDigits);
                    // The down-stroke deviation gets the same correction. The differential gap
                    // below is a difference of the raw switching values and gets none.
                    temp.DescSetPointDeviation += temp.AltitudeCorrection;

                    // 設定點偏差取偏離最大的有加負號
                    temp.SetPointDeviation = PressureDataCalculator.GetAbsMaxValue(new List<double>() { temp.AscSetPointDeviation, temp.DescSetPointDeviation });

                    // 回差 = 升壓接點值 - 降壓接點值
                    temp.DifferentialGap = DecimalDigitsRound.RoundDouble45(temp.AscSwitchingValue - temp.DescSwitchingValue, this.ReferenceDecimalDigits);

                    // 全量程
                    double setPointTolerance = Math.Abs(vacuumGaugeInfo.Range.Up.P - vacuumGaugeInfo.Range.Down.P);

                    // if 如果是"優配電磁式壓力開關",公差需要另外設定
                    if (vacuumGaugeInfo.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                    {
                        // Default percentages of span, used unless the profile supplies its own.
                        double toleranceOfSwitchPercent = 3.5;
                        double toleranceOfLrvPercent = 0.5;
                        double toleranceOfUrvPercent = 4.0;
                        ElectricContactPressureGaugeCalibrationProfile thisProfile = null;
                        // Values are taken from the profile only when it is the electric-contact
                        // profile type. A missing ToleranceInfo is created on the profile itself,
                        // so this call can change the profile.
                        if (this.Profile != null && this.Profile is ElectricContactPressureGaugeCalibrationProfile)
                        {
                            thisProfile = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
                            if (thisProfile.ToleranceInfo == null) thisProfile.ToleranceInfo = new ElectricContactPressureGaugeToleranceInfo();
                            // 用戶設定數值的回差
                            toleranceOfSwitchPercent = thisProfile.ToleranceInfo.ToleranceOfSwitch;
                            // 用戶設定數值的LRV
                            toleranceOfLrvPercent = Math.Abs(thisProfile.ToleranceInfo.ToleranceOfSetPointLrv);
                            // 用戶設定數值的URV
                            toleranceOfUrvPercent = Math.Abs(thisProfile.ToleranceInfo.ToleranceOfSetPointUrv);
                        }

                        // 優配設定點偏差長度計算(設定點偏差的比較基準)
                        double minToleranceOfSetPointDeviation = setPointTolerance * toleranceOfLrvPercent * 0.01;
                        // For example, with a span of 1.0 and the defaults, the deviation limits
                        // are 0.005 and 0.04, and the gap limit is 0.035.
                        double maxToleranceOfSetPointDeviation = setPointTolerance * toleranceOfUrvPercent * 0.01;
                        // 優配回差長度計算
                        double minDifferentialGap = setPointTolerance * toleranceOfSwitchPercent * 0.01;

                        // 優配設定點偏差基準值計算，取上下限公差的平均值
                        double halfToleranceOfSetPointDeviation = (maxToleranceOfSetPointDeviation + minToleranceOfSetPointDeviation) / 2.0;

                        // 藉由絕對值作為兩端計算
                        double leftToleranceComparisonValue = Math.Abs(temp.AscSetPointDeviation - halfToleranceOfSetPointDeviation);
                        // Each deviation is measured against both plus and minus the midpoint of
                        // the limits; with the defaults, that midpoint is 0.0225.
                        double rightToleranceComparisonValue = Math.Abs(temp.AscSetPointDeviation + halfToleranceOfSetPointDeviation);
                        // 依照右側所在值，判斷在正或是負
                        double leftComparisonValue = Math.Abs(temp.DescSetPointDeviation - halfToleranceOfSetPointDeviation);
                        double rightComparisonValue = Math.Abs(temp.DescSetPointDeviation + halfToleranceOfSetPointDeviation);

                        // Replaces the larger-magnitude choice made earlier. The up-stroke
                        // deviation is reported when its nearest distance to ±midpoint is larger
                        // than the down-stroke one's. For example, up 0.01 gives min(0.0125,
                        // 0.0325) = 0.0125 and down −0.03 gives min(0.0525, 0.0075) = 0.0075, so
                        // the up value is kept.
                        temp.SetPointDeviation = Math.Min(leftToleranceComparisonValue, rightToleranceComparisonValue)
                                                 > Math.Min(leftComparisonValue, rightComparisonValue) ? temp.AscSetPointDeviation : temp.DescSetPointDeviation;

                        // 檢查設定點偏差是否在公差上下限之間
                        bool isSetPointErrorPass = Math.Abs(temp.AscSetPointDeviation) <= maxToleranceOfSetPointDeviation
                                               && Math.Abs(temp.AscSetPointDeviation) >= minToleranceOfSetPointDeviation
                                               && Math.Abs(temp.DescSetPointDeviation) <= maxToleranceOfSetPointDeviation
                                               && Math.Abs(temp.DescSetPointDeviation) >= minToleranceOfSetPointDeviation;
                        // 檢查回差
                        bool isDifferentialGapPass = Math.Abs(temp.DifferentialGap) <=
                                                     Math.Abs(minDifferentialGap);

                        // Both deviations must have a magnitude within the lower and upper limits.
                        // A deviation smaller than the lower limit fails as well. With the example
                        // above, 0.01 and 0.03 both lie in [0.005, 0.04].
                        temp.IsSetPointErrorPass = isSetPointErrorPass;
                        resultList.Add(isSetPointErrorPass);

                        // The gap passes when |up − down| is no more than the switch percentage of
                        // the span; for the example, |0.01 − (−0.03)| = 0.04 fails against 0.035.
                        temp.IsDifferentialGapPass = isDifferentialGapPass;
                        resultList.Add(isDifferentialGapPass);
                    }
                    else
                    {
                        // 一般電接壓力表檢查的項目和結果
                        // 容差 = 全量程*誤差百分比
                        double tolerance = setPointTolerance * vacuumGaugeInfo.Accuracy.FSPercent * 0.01;

                        // An ordinary contact gauge checks the larger deviation against the span
                        // times its full-scale percentage. For example, a span of 1.6 at 1.5%
                        // gives 0.024.
                        temp.IsSetPointErrorPass = Math.Abs(temp.SetPointDeviation) <= tolerance;
                        resultList.Add(temp.IsSetPointErrorPass);

                        // The differential gap is held to the same tolerance as the set point
                        // deviation.
                        temp.IsDifferentialGapPass = Math.Abs(temp.DifferentialGap) <= Math.Abs(tolerance);
                        resultList.Add(temp.IsDifferentialGapPass);
                    }

                    // 設定單點合格狀態
                    temp.Passed = resultList.All((b) =>
                    {
                        // The point passes only if both the deviation check and the gap check
                        // pass.
                        return b;
                    });
                }

                // A point of any other type adds no checks, and All over an empty list returns
                // true.
                return resultList.All((b) =>
                {
                    return b;
                });
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so the record's data
                // status always reflects the latest state.
                this.SetIsCalibrationDataPass();
            }
        }

         /// <summary>
         /// One of the three flags that SetIsCalibrationDataPass combines.
         /// </summary>
         public bool IsReadingErrorPass
         {
            get { return _IsReadingErrorPass; }
            set { this.SetPropertyValue<bool>(ref _IsReadingErrorPass, value, "IsReadingErrorPass"); }
         }

        public bool IsTappedErrorPass
        {
            get { return _IsTappedErrorPass; }
            set { this.SetPropertyValue<bool>(ref _IsTappedErrorPass, value, "IsTappedErrorPass"); }
        }

        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { this.SetPropertyValue<bool>(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass"); }
        }

        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set { this.SetPropertyValue<bool>(ref _isCalibrationDataPass, value, "IsCalibrationDataPass"); }
        }

        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            // Unlike the three bool setters, this setter passes an extra true argument to
            // SetPropertyValue.
            set { this.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true); }
        }

        /// <summary>
        /// Gives Pass only when the record data is valid and all three flags are true; invalid data
        /// gives InCalibration, whatever the flags say.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            if (this.IsValidData())
            {
                this.IsCalibrationDataPass = this.IsHysteresisErrorPass && this.IsTappedErrorPass && this.IsReadingErrorPass;
                if (this.IsCalibrationDataPass)
                    this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Null-safe wrapper: a null point is never a vacuum-direction point. Otherwise the
        /// decision is made on the point's CalibrationPoint by the overload.
        /// </summary>
        public bool IsVacuumDirectionCheckPoint( RoundTripDialPressureGaugeSetPointData spData )
        {
            return spData != null &&
                this.IsVacuumDirectionCheckPoint( spData.CalibrationPoint );
        }
    }
}
