/*
 * Handles the work for a single set point in JJG193_2007_TestData, plus the record-level IsPass
 * summary. For each RoundTripLocomotivePressureGaugeSetPointData it can reset the point, check
 * that its needed readings are present, and compute its reading error, hysteresis, tapped change
 * and two-pointer errors before judging pass or fail. Which readings are needed and which errors
 * are computed depends on the statuses TestItemOfReadingError, TestItemOfHysteresisError and
 * TestItemOfTappedChanges. It also depends on whether the sub type id equals
 * DoublePointerGaugeTypeId. CalculateSingleSetPoint runs ValidSingleSetPoint only after computing,
 * and InitialSingleSetPoint sets the readings to NaN, so that check sees NaN on a fresh point.
 * DataMapping links every result and set-point row back to this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 附件14 JJG193-2007校验数据
    /// </summary>
    public partial class JJG193_2007_TestData : TestDataBase
    {
        //双针压力表的被检表类型编号
        private const int DoublePointerGaugeTypeId = 100100020;

        #region TestDataBase<JJG193_2007_TestData> Members
        /// <summary>
        /// 应用数值符合性判断规则设置。
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            // The handler is first asked whether it can process, and Process runs only when it
            // says yes. Both calls get null rather than a specific argument.
            if (MaxReadingErrorSymbolHandler.CanProcess(null))
            {
                MaxReadingErrorSymbolHandler.Process(null);
            }
        }

        /// <summary>
        /// 是否合格
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // The flag becomes true as soon as any status is neither NotCalibration nor Pass. If
            // the list is empty or holds only those two values, the record counts as Pass.
            bool IsPassUsed = false;
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    IsPassUsed = true;
                    break;
                }
            }
            // The outcome is stored in TestResult as well as returned, so later reads of
            // TestResult match the last IsPass call.
            TestResult = IsPassUsed ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// 获取不合格项
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Returns the stored NoPassContent as it is, with no recomputation from the item
            // statuses.
            return NoPassContent;
        }
        #endregion

        /// <summary>
        /// 绑定设置点数据
        /// </summary>
        public override void DataMapping()
        {
            // When SetPointResult is null nothing is linked. Otherwise each final result and each
            // of its round-trip rows gets this object as its TestData.
            if (SetPointResult != null)
            {
                // The foreach casts each element to the declared type, so an element of another
                // type throws InvalidCastException.
                foreach (LocomotivePressureGaugeSetPointFinalResult item in SetPointResult)
                {
                    item.TestData = this;
                    foreach (RoundTripLocomotivePressureGaugeSetPointData item1 in item.SetPointDataList)
                        item1.TestData = this;
                }
            }
        }
        /// <summary>
        /// 验证设置点数据
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Collects only the values that the enabled test items read, then rejects the point if
            // ContainNaN finds a NaN among them. For example, a single-pointer gauge with
            // hysteresis on and tapped changes off collects five values: set point, AscRef,
            // AscTapped, DescRef and DescTapped.
            List<double> lstValue = new List<double>();
            // The type test is exact, so a subclass of the round-trip data type collects nothing.
            // The result then rests on how ContainNaN treats an empty list.
            if (spData.GetType() == typeof(RoundTripLocomotivePressureGaugeSetPointData))
            {
                RoundTripLocomotivePressureGaugeSetPointData data = spData as RoundTripLocomotivePressureGaugeSetPointData;
                lstValue.Add(data.CalibrationPoint.SetPoint);
                lstValue.Add(data.AscRefValue);
                lstValue.Add(data.AscTappedValue);
                // The not-tapped reading is required only when the tapped-change item is tested,
                // because only that calculation uses it.
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    lstValue.Add(data.AscNotTappedValue);
                }
                // These are the black-pointer readings. They are needed only when the sub type id
                // equals DoublePointerGaugeTypeId, and they follow the same hysteresis and
                // tapped-change conditions as the main pointer.
                if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == DoublePointerGaugeTypeId)
                {
                    lstValue.Add(data.AscTappedBlackValue);
                    if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        lstValue.Add(data.AscNotTappedBlackValue);
                    }
                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        lstValue.Add(data.DescTappedBlackValue);
                        if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            lstValue.Add(data.DescNotTappedBlackValue);
                        }
                    }
                }
                // The descending readings are needed only when hysteresis is tested. With
                // hysteresis off, descending NaN values do not block the point.
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    lstValue.Add(data.DescRefValue);
                    lstValue.Add(data.DescTappedValue);
                    if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        lstValue.Add(data.DescNotTappedValue);
                    }
                }

            }
            return !PressureDataCalculator.ContainNaN(lstValue);
        }

        /// <summary>
        /// Gets the permitted error from the gauge info, using the point's set point and its
        /// ascending reference value. Both values are cast with as, so other UUTInfo or set-point
        /// types leave a null that is then dereferenced.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            LocomotivePressureGaugeInfo uutInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
            RoundTripLocomotivePressureGaugeSetPointData tolerance = spData as RoundTripLocomotivePressureGaugeSetPointData;
            return (uutInfo.GetTolerance(spData.SetPoint, tolerance.AscRefValue));
        }
        /// <summary>
        /// 初始化设置点数据
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            if (spData.GetType() == typeof(RoundTripLocomotivePressureGaugeSetPointData))
            {
                RoundTripLocomotivePressureGaugeSetPointData data = spData as RoundTripLocomotivePressureGaugeSetPointData;
                // Clears the verdict and sets every reading and derived error to NaN, which marks
                // them as not yet entered. The NaN values are what ValidSingleSetPoint looks for.
                data.IsValidData = data.Passed = null;
                data.AscRefValue = data.DescRefValue = double.NaN;
                data.AscNotTappedValue = data.AscTappedValue = data.DescNotTappedValue = data.DescTappedValue = data.AscTappedChangeValue = data.DescTappedChangeValue = double.NaN;
                data.ToleranceOfReading = data.ToleranceOfTappedChanges = data.ToleranceOfHysteresisError = double.NaN;

                data.ReadingError = data.TappedChanges = data.HysteresisError = double.NaN;
                data.ReadingErrorString = string.Empty;
                // The black-pointer and two-pointer fields are reset only for the double-pointer
                // sub type, so on other gauges they keep whatever they held.
                if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == DoublePointerGaugeTypeId)
                {
                    data.BlackReadingError = data.BlackTappedChanges = data.BlackHysteresisError = double.NaN;
                    data.BlackReadingErrorString = string.Empty;
                    data.AscTappedBlackValue = data.AscNotTappedBlackValue = double.NaN;
                    data.DescTappedBlackValue = data.DescNotTappedBlackValue = double.NaN;
                    data.AscTappedChangeBlackValue = data.DescTappedChangeBlackValue = double.NaN;
                    data.TwoPointerIndicationError = double.NaN;
                    data.TwoPointerIndicationErrorString = string.Empty;
                }
            }
        }



        /// <summary>
        /// Returns false for any other data type. It returns true with nothing computed when the
        /// reading-error item is not tested. Otherwise it fills every derived field and collects
        /// one pass flag per tested item. The point passes only if every flag is true and the
        /// readings validate.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            List<bool> isPassOrNot = new List<bool>();
            if (!(spData.GetType() == typeof(RoundTripLocomotivePressureGaugeSetPointData)))
                return false;
            else if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            LocomotivePressureGaugeInfo uutInfo = (this.UUTInfo as LocomotivePressureGaugeInfo);
            RoundTripLocomotivePressureGaugeSetPointData data = spData as RoundTripLocomotivePressureGaugeSetPointData;
            // The tolerance is rounded to 8 decimals to drop floating-point noise. The other two
            // tolerances come from it: with 0.016 the hysteresis tolerance is 0.016 and the
            // tapped-change tolerance is 0.008.
            data.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            // The text is left blank only when all three hold: a stop pin, an absolute-type range
            // and a set point of zero. In every other case it is ± followed by the tolerance
            // padded to UUTDecimalDigits.
            data.ToleranceOfReadingString = uutInfo.StopPin == true && uutInfo.Range.RangeType == PressureRangeType.AbsoluteType && data.SetPoint == 0 ? "" : "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(data.ToleranceOfReading, UUTDecimalDigits);
            data.ToleranceOfHysteresisError = Math.Abs(data.ToleranceOfReading);
            data.ToleranceOfTappedChanges = Math.Round(data.ToleranceOfHysteresisError / 2, 8);

            //假如计算方法是标准值
            //计算方式
            bool isCalMethodBySetPoint = CalculationMethod == CalculationMethod.SetPointCalMethod;
            //未扳动的指针值的计算方式
            bool isCalMethodBySetPointAboutNotTappedValue = CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.SetPointCalMethod;

            // With the set-point calculation method, both directions use the nominal set point as
            // reference. Then the reference terms cancel in the hysteresis formula, and the
            // measured reference values are ignored here.
            double ascRefValue = isCalMethodBySetPoint ? data.CalibrationPoint.SetPoint : data.AscRefValue;
            double descRefValue = isCalMethodBySetPoint ? data.CalibrationPoint.SetPoint : data.DescRefValue;

            PressureCalibrationProfile pressureProfile = (this.Profile as PressureCalibrationProfile);
            //高度差修正
            if (!pressureProfile.IsEnableAltitudeCorrection)
            {
                // The correction is 0 when the profile disables it. Otherwise it comes from the
                // mean of the two reference values and the range unit name. Either way it is
                // rounded to UUT digits and then added to every reading error below.
                data.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, UUTDecimalDigits);
            }
            else
            {
                data.AltitudeCorrection = DecimalDigitsRound.RoundDouble(pressureProfile.CalAltitudeDiffCorrectionValue((ascRefValue + descRefValue) / 2, (this.UUTInfo as PressureGaugeInfo).Range.Unit.Name), UUTDecimalDigits);
            }
            data.AltitudeCorrectionString = DecimalDigitsRound.Round(data.AltitudeCorrection, UUTDecimalDigits);
            //不检指示值变动性时，只按扳动后的示值计算指示误差
            if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Without tapped-change testing only tapped values are read, so the combined,
                // tapped and not-tapped errors all equal round(tapped − round(ref,
                // ReferenceDecimalDigits), UUTDecimalDigits) + correction. For example, tapped
                // 1.005, ref 1.0, 3 digits and correction 0 give 0.005.
                data.AscReadingError = data.AscTappedReadingError = data.AscNotTappedReadingError =
                    DecimalDigitsRound.RoundDouble(data.AscTappedValue - DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                data.DescReadingError = data.DescTappedReadingError = data.DescNotTappedReadingError = 
                    DecimalDigitsRound.RoundDouble(data.DescTappedValue - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits), UUTDecimalDigits)+ data.AltitudeCorrection;
            }
            else
            {
                data.AscNotTappedReadingError = DecimalDigitsRound.RoundDouble(data.AscNotTappedValue - DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                data.AscTappedReadingError = DecimalDigitsRound.RoundDouble(data.AscTappedValue - DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                // Under the set-point method for not-tapped values, only the tapped error counts
                // toward the direction's reading error. Otherwise GetAbsMaxValue picks from both
                // the not-tapped and the tapped error.
                List<double> lst1 = !isCalMethodBySetPointAboutNotTappedValue ? new List<double> { data.AscNotTappedReadingError, data.AscTappedReadingError } : new List<double> { data.AscTappedReadingError };
                data.AscReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(lst1), UUTDecimalDigits);
                data.DescNotTappedReadingError = DecimalDigitsRound.RoundDouble(data.DescNotTappedValue - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                data.DescTappedReadingError = DecimalDigitsRound.RoundDouble(data.DescTappedValue - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                List<double> lst2 = !isCalMethodBySetPointAboutNotTappedValue ? new List<double> { data.DescNotTappedReadingError, data.DescTappedReadingError } : new List<double> { data.DescTappedReadingError };
                data.DescReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(lst2), UUTDecimalDigits);
            }
            // Each correction value is the error added back to the set point, rounded to UUT
            // digits. An error of 0.005 at set point 1.0 gives 1.005.
            data.AscNotTappedCorrectionValue = DecimalDigitsRound.RoundDouble(data.AscNotTappedReadingError + data.SetPoint, UUTDecimalDigits);
            data.AscTappedCorrectionValue = DecimalDigitsRound.RoundDouble(data.AscTappedReadingError + data.SetPoint, UUTDecimalDigits);
            data.DescNotTappedCorrectionValue = DecimalDigitsRound.RoundDouble(data.DescNotTappedReadingError + data.SetPoint, UUTDecimalDigits);
            data.DescTappedCorrectionValue = DecimalDigitsRound.RoundDouble(data.DescTappedReadingError + data.SetPoint, UUTDecimalDigits);
            data.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { data.AscReadingError, data.DescReadingError });
            // A NaN error or tolerance makes this comparison false, so missing data gives a
            // failing flag here too.
            isPassOrNot.Add(Math.Abs(data.ReadingError) <= data.ToleranceOfReading);

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis is the absolute difference between the ascending and descending
                // tapped readings, less the difference between their rounded references. It is
                // then rounded by the gauge resolution and estimated accuracy. For example, 1.004
                // and 1.010 with equal references give 0.006.
                data.HysteresisError = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(data.AscTappedValue - data.DescTappedValue - (DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits))), uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                isPassOrNot.Add(data.HysteresisError <= data.ToleranceOfHysteresisError);


            }
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The tapped change is the tapped reading minus the not-tapped reading for each
                // direction, rounded by resolution. The sign is kept unless the global
                // absolute-value switch is on.
                data.AscTappedChangeValue = DecimalDigitsRound.RoundDoubleDataByResolution(data.AscTappedValue - data.AscNotTappedValue, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                data.DescTappedChangeValue = DecimalDigitsRound.RoundDoubleDataByResolution(data.DescTappedValue - data.DescNotTappedValue, uutInfo.Resolution, uutInfo.EstimatedAccuracy);

                if (TestConfiguration.GlobalParam.Instance.EnableAbsoluteValueOfTappedChang)
                {
                    data.AscTappedChangeValue = Math.Abs(data.AscTappedChangeValue);
                    data.DescTappedChangeValue = Math.Abs(data.DescTappedChangeValue);
                }

                data.TappedChanges = PressureDataCalculator.GetAbsMaxValue(new List<double>() { data.AscTappedChangeValue, data.DescTappedChangeValue });
                // The tapped change is judged against half the reading tolerance, which is the
                // value set above.
                isPassOrNot.Add(Math.Abs(data.TappedChanges) <= data.ToleranceOfTappedChanges);
            }
            // The black-pointer block repeats the main-pointer steps with the black readings and
            // the same tolerances and flags. It also checks the difference between the two
            // pointers against the reading tolerance.
            if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == DoublePointerGaugeTypeId)
            {
                data.ToleranceOfTwoPointerReading = Math.Abs(data.ToleranceOfReading);
                if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
                {
                    data.AscBlackReadingError = data.AscTappedBlackReadingError = data.AscNotTappedBlackReadingError =
                        DecimalDigitsRound.RoundDouble(data.AscTappedBlackValue - DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                    data.DescBlackReadingError = data.DescTappedBlackReadingError = data.DescNotTappedBlackReadingError =
                        DecimalDigitsRound.RoundDouble(data.DescTappedBlackValue - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                }
                else
                {
                    data.AscNotTappedBlackReadingError = DecimalDigitsRound.RoundDouble(data.AscNotTappedBlackValue - DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                    data.AscTappedBlackReadingError = DecimalDigitsRound.RoundDouble(data.AscTappedBlackValue - DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                    List<double> lst1 = !isCalMethodBySetPointAboutNotTappedValue ? new List<double> { data.AscNotTappedBlackReadingError, data.AscTappedBlackReadingError } : new List<double> { data.AscTappedBlackReadingError };
                    data.AscBlackReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(lst1), UUTDecimalDigits);
                    data.DescNotTappedBlackReadingError = DecimalDigitsRound.RoundDouble(data.DescNotTappedBlackValue - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                    data.DescTappedBlackReadingError = DecimalDigitsRound.RoundDouble(data.DescTappedBlackValue - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits), UUTDecimalDigits) + data.AltitudeCorrection;
                    List<double> lst2 = !isCalMethodBySetPointAboutNotTappedValue ? new List<double> { data.DescNotTappedBlackReadingError, data.DescTappedBlackReadingError } : new List<double> { data.DescTappedBlackReadingError };
                    data.DescBlackReadingError = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(lst2), UUTDecimalDigits);
                }
                data.AscNotTappedBlackCorrectionValue = DecimalDigitsRound.RoundDouble(data.AscNotTappedBlackReadingError + data.SetPoint, UUTDecimalDigits);
                data.AscTappedBlackCorrectionValue = DecimalDigitsRound.RoundDouble(data.AscTappedBlackReadingError + data.SetPoint, UUTDecimalDigits);
                data.DescNotTappedBlackCorrectionValue = DecimalDigitsRound.RoundDouble(data.DescNotTappedBlackReadingError + data.SetPoint, UUTDecimalDigits);
                data.DescTappedBlackCorrectionValue = DecimalDigitsRound.RoundDouble(data.DescTappedBlackReadingError + data.SetPoint, UUTDecimalDigits);
                data.BlackReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { data.AscBlackReadingError, data.DescBlackReadingError });
                // The black pointer's reading error is checked against the same ToleranceOfReading
                // as the main pointer.
                isPassOrNot.Add(Math.Abs(data.BlackReadingError) <= data.ToleranceOfReading);
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    data.BlackHysteresisError = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(data.AscTappedBlackValue - data.DescTappedBlackValue - (DecimalDigitsRound.RoundDouble(ascRefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(descRefValue, ReferenceDecimalDigits))), uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    isPassOrNot.Add(data.BlackHysteresisError <= data.ToleranceOfHysteresisError);
                }
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    data.AscTappedChangeBlackValue = DecimalDigitsRound.RoundDoubleDataByResolution(data.AscTappedBlackValue - data.AscNotTappedBlackValue, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    data.DescTappedChangeBlackValue = DecimalDigitsRound.RoundDoubleDataByResolution(data.DescTappedBlackValue - data.DescNotTappedBlackValue, uutInfo.Resolution, uutInfo.EstimatedAccuracy);

                    if (TestConfiguration.GlobalParam.Instance.EnableAbsoluteValueOfTappedChang)
                    {
                        data.AscTappedChangeBlackValue = Math.Abs(data.AscTappedChangeBlackValue);
                        data.DescTappedChangeBlackValue = Math.Abs(data.DescTappedChangeBlackValue);
                    }

                    data.BlackTappedChanges = PressureDataCalculator.GetAbsMaxValue(new List<double> { data.AscTappedChangeBlackValue, data.DescTappedChangeBlackValue });
                    isPassOrNot.Add(Math.Abs(data.BlackTappedChanges) <= data.ToleranceOfTappedChanges);
                }

                // Only tapped positions exist here, so the two-pointer difference is the larger of
                // the ascending and descending black-minus-main gaps, rounded by resolution once.
                if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
                {
                    //计算双针示数差= 黑针扳过位置的指示值-红针扳过位置的指示值
                    data.TwoPointerIndicationError = Math.Max(Math.Abs(data.AscTappedBlackValue - data.AscTappedValue), Math.Abs(data.DescTappedBlackValue - data.DescTappedValue));
                    data.TwoPointerIndicationError = DecimalDigitsRound.RoundDoubleDataByResolution(data.TwoPointerIndicationError, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                }
                else
                {
                    //计算双针示数差= 黑针扳过位置的指示值-红针扳过位置的指示值
                    double ascDifference = Math.Max(Math.Abs(data.AscNotTappedBlackValue - data.AscNotTappedValue), Math.Abs(data.DescNotTappedBlackValue - data.DescNotTappedValue));
                    ascDifference = DecimalDigitsRound.RoundDoubleDataByResolution(ascDifference, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    // This is the largest black-minus-main gap at the tapped positions, taken over
                    // both directions. Each group is rounded separately before the larger of the
                    // two becomes the two-pointer error.
                    double descDifference = Math.Max(Math.Abs(data.AscTappedBlackValue - data.AscTappedValue), Math.Abs(data.DescTappedBlackValue - data.DescTappedValue));
                    descDifference = DecimalDigitsRound.RoundDoubleDataByResolution(descDifference, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                    data.TwoPointerIndicationError = Math.Max(ascDifference, descDifference);
                }
                isPassOrNot.Add(data.TwoPointerIndicationError <= data.ToleranceOfTwoPointerReading);
            }
            
            // The verdict is cleared before validation, so a point with missing readings leaves
            // Passed null. The derived values stay filled in.
            data.Passed = null;

            if (!ValidSingleSetPoint(spData))
                return false;
            // The list always holds at least the reading-error flag, because the untested case
            // returned earlier. So Passed is true only when every collected comparison held.
            data.Passed = isPassOrNot.All(b => b == true);
            // Passed has just been set to a value, so this returns that value.
            return data.Passed.HasValue ? data.Passed.Value : false;
        }
    }
}
