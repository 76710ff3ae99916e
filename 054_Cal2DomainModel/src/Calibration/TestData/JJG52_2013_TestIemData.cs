/*
 * Holds part of a pressure-gauge calibration record: the hysteresis and tapping tolerances, the
 * other-check and electric-contact verdicts, and a set of per-item pass states. Each numeric
 * tolerance setter first rebuilds its display strings from the gauge range in UUTInfo, writing "/"
 * for NaN, and then stores and announces the number through SetPropertyValue.
 * CalculateToleranceOfPressureData fills the reading, hysteresis and tapping tolerances in that
 * order, because the last two are derived from the reading values. Verdict objects of type
 * TestResultItemWithBool are created on first read and bound to their status properties. A change
 * to any of the three other-check sub-statuses re-runs DoOtherCheck to refresh the combined
 * other-check verdict.
 */
using System;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.TestItem;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        #region 回程误差、轻敲位移数据
        private double _ToleranceOfTappedChanges;
        /// <summary>
        /// Overall tapping tolerance in range units. Setting it rebuilds
        /// ToleranceOfTappedChangesStr (the value followed by the range unit) and
        /// ToleranceOfTappedChangesPercentStr (the value as a percent of the range span). When the
        /// value is NaN, which is what CalculateToleranceOfPressureData assigns when the tapping
        /// item is disabled, both texts are set to "/".
        /// </summary>
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfTappedChangesStr = "/";
                    ToleranceOfTappedChangesPercentStr = "/";
                }
                else
                {
                    // Requires UUTInfo to be a PressureGaugeInfo. With any other type the as-cast
                    // yields null, and the lines below throw a NullReferenceException.
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    ToleranceOfTappedChangesStr = string.Format("{0}{1}",
                        value.TailComplementZeroToCertainDigits(StringToleranceDecimalDigits), gInfo.Range.Unit.ToString());
                    // The percent is the value divided by the absolute span, times 100, printed
                    // with plain ToString and without the accuracy rounding the hysteresis percent
                    // gets. For example, 0.04 on a 0 to 1.6 span is mathematically 2.5, but the
                    // printed text can carry extra binary digits. A zero-width range divides a
                    // double by zero and gives Infinity or NaN text instead of throwing.
                    ToleranceOfTappedChangesPercentStr = (value / Math.Abs(gInfo.Range.Up.P - gInfo.Range.Down.P) * 100).ToString();
                }
                // The strings are recomputed on every assignment, before the number itself is
                // stored, so their notifications are raised ahead of the numeric one.
                SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges");
            }
        }
        private string _ToleranceOfTappedChangesStr;
        /// <summary>
        /// 轻敲允差值
        /// </summary>
        public string ToleranceOfTappedChangesStr
        {
            get { return _ToleranceOfTappedChangesStr; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesStr, value, "ToleranceOfTappedChangesStr"); }
        }
        private string _ToleranceOfTappedChangesPercentStr;
        /// <summary>
        /// 轻敲允差百分数
        /// </summary>
        public string ToleranceOfTappedChangesPercentStr
        {
            get { return _ToleranceOfTappedChangesPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesPercentStr, value, "ToleranceOfTappedChangesPercentStr"); }
        }
        private double _ToleranceOfHysteresisError0;
        /// <summary>
        /// 0%级回程误差允差值
        /// </summary>
        public double ToleranceOfHysteresisError0
        {
            get { return _ToleranceOfHysteresisError0; }
            // Setting this rebuilds only the unit-less text ToleranceOfHysteresisError0StrNoUnit;
            // no percent text is produced for the 0% to 90% band.
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisError0StrNoUnit = "/";
                }
                else
                {
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    // The number is formatted by TailComplementZeroToCertainDigits using
                    // StringToleranceDecimalDigits, and no unit is appended.
                    ToleranceOfHysteresisError0StrNoUnit = string.Format("{0}",
                        value.TailComplementZeroToCertainDigits(StringToleranceDecimalDigits));
                }
                SetPropertyValue(ref _ToleranceOfHysteresisError0, value, "ToleranceOfHysteresisError0");
            }
        }
        private string _ToleranceOfHysteresisError0StrNoUnit;
        public string ToleranceOfHysteresisError0StrNoUnit
        {
            get { return _ToleranceOfHysteresisError0StrNoUnit; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError0StrNoUnit, value, "ToleranceOfHysteresisError0StrNoUnit"); }
        }
        private double _ToleranceOfHysteresisError90;
        /// <summary>
        /// 90%级回程误差允差值
        /// </summary>
        public double ToleranceOfHysteresisError90
        {
            get { return _ToleranceOfHysteresisError90; }
            // Same pattern as the 0% band setter, feeding ToleranceOfHysteresisError90StrNoUnit
            // with "/" for NaN or the formatted number otherwise.
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisError90StrNoUnit = "/";
                }
                else
                {
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    ToleranceOfHysteresisError90StrNoUnit = string.Format("{0}",
                        value.TailComplementZeroToCertainDigits(StringToleranceDecimalDigits));
                }
                SetPropertyValue(ref _ToleranceOfHysteresisError90, value, "ToleranceOfHysteresisError90");
            }
        }
        private string _ToleranceOfHysteresisError90StrNoUnit;
        public string ToleranceOfHysteresisError90StrNoUnit
        {
            get { return _ToleranceOfHysteresisError90StrNoUnit; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError90StrNoUnit, value, "ToleranceOfHysteresisError90StrNoUnit"); }
        }
        private double _ToleranceOfHysteresisError;
        /// <summary>
        /// 回程误差
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            // The overall hysteresis tolerance gets both a unit-suffixed text and a
            // percent-of-span text. Unlike the tapping percent, this percent is passed through
            // RoundDecimalByPressureAccuracy together with the gauge info.
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = "/";
                    ToleranceOfHysteresisErrorPercentStr = "/";
                }
                else
                {
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", value.TailComplementZeroToCertainDigits(StringToleranceDecimalDigits), gInfo.Range.Unit.ToString());
                    // For a 0 to 1.6 span and a value of 0.025, the raw percent is 0.025 / 1.6 *
                    // 100, about 1.5625, before RoundDecimalByPressureAccuracy shapes the text.
                    ToleranceOfHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(gInfo.Range.Up.P - gInfo.Range.Down.P) * 100, gInfo);
                }
                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }
        private string _ToleranceOfHysteresisErrorStr;
        /// <summary>
        /// 回程误差允差值
        /// </summary>
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr"); }
        }
        private string _ToleranceOfHysteresisErrorPercentStr;
        /// <summary>
        /// 回程误差允差百分数
        /// </summary>
        public string ToleranceOfHysteresisErrorPercentStr
        {
            get { return _ToleranceOfHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorPercentStr, value, "ToleranceOfHysteresisErrorPercentStr"); }
        }

        /// <summary>
        /// 计算压力数据允差
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            // Like the setters, this requires UUTInfo to be a PressureGaugeInfo and AccuracyGrades
            // to be a DialAccuracyGradesSetting. Otherwise the as-casts give null and the calls
            // below throw.
            Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
            // Span of the gauge range regardless of which end is larger. For example, a range from
            // -0.1 to 1.5 gives a span of 1.6.
            double range = Math.Abs(gInfo.Range.Up.P - gInfo.Range.Down.P);
            DialAccuracyGradesSetting setting = AccuracyGrades as DialAccuracyGradesSetting;
            // Percent-of-span tolerance for the 0% to 90% band, looked up from the gauge's
            // full-scale accuracy percent.
            double tolerance0_90 = setting.GetAccuracyTolerance0_90(gInfo.Accuracy.FSPercent, gInfo);
            // When the global RangeOf90To100PercentNotDownGradeCalculate flag is set, the 90% to
            // 100% band reuses the lower band's tolerance. Otherwise it is looked up separately
            // from the same accuracy percent.
            double tolerance90_100 = TestConfiguration.GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate ?
                tolerance0_90 : setting.GetAccuracyTolerance90_100(gInfo.Accuracy.FSPercent);

            // 若启用示值误差项目
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown &&
                TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Absolute tolerance is span × percent × 0.01. It is rounded to 8 places, which
                // clears floating-point residue, before TruncateToleranceToDecimalPlaces applies
                // DoubleToleranceDecimalDigits. For example, a span of 1.6 and 1.6% give 0.0256
                // before that last step.
                ToleranceOfReading0 = TruncateToleranceToDecimalPlaces(Math.Round(range * tolerance0_90 * 0.01, 8), DoubleToleranceDecimalDigits);
                ToleranceOfReading90 = TruncateToleranceToDecimalPlaces(Math.Round(range * tolerance90_100 * 0.01, 8), DoubleToleranceDecimalDigits);
                // The overall reading tolerance is the larger of the two bands. So when the upper
                // band has its own wider tolerance, that band decides the value.
                ToleranceOfReading = Math.Max(ToleranceOfReading0, ToleranceOfReading90);
            }
            else
            {
                // NaN marks the reading tolerances as not calculated. The hysteresis and tapping
                // values derived from them below then also come out as NaN.
                ToleranceOfReading0 = ToleranceOfReading90 = ToleranceOfReading = double.NaN;
            }

            //若启用回程误差项目
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown &&
                TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis tolerances are the magnitudes of the reading tolerances, so this
                // block depends on the reading block above having run first. If the reading item
                // is disabled, Math.Abs(NaN) is NaN, and these tolerances show "/" even though
                // hysteresis is enabled.
                ToleranceOfHysteresisError0 = Math.Abs(ToleranceOfReading0);
                ToleranceOfHysteresisError90 = Math.Abs(ToleranceOfReading90);
                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
            }
            else
            {
                // The chained assignment runs the setters from right to left, overall first, and
                // each one receives NaN and writes "/" into its texts.
                ToleranceOfHysteresisError0 = ToleranceOfHysteresisError90 = ToleranceOfHysteresisError = double.NaN;
            }

            // 若启用轻敲位移
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown &&
                TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Tapping tolerance is half the magnitude of the reading tolerance, rounded and
                // cut to DoubleToleranceDecimalDigits in the same way. Continuing the example
                // above, a reading tolerance of 0.025 becomes 0.0125 before the digit cut. A NaN
                // reading tolerance again stays NaN.
                ToleranceOfTappedChanges0 = TruncateToleranceToDecimalPlaces(Math.Round(Math.Abs(ToleranceOfReading0) / 2, 8), DoubleToleranceDecimalDigits);
                ToleranceOfTappedChanges90 = TruncateToleranceToDecimalPlaces(Math.Round(Math.Abs(ToleranceOfReading90) / 2, 8), DoubleToleranceDecimalDigits);
                ToleranceOfTappedChanges = TruncateToleranceToDecimalPlaces(Math.Round(Math.Abs(ToleranceOfReading) / 2, 8), DoubleToleranceDecimalDigits);
            }
            else
            {
                ToleranceOfTappedChanges0 = ToleranceOfTappedChanges90 = ToleranceOfTappedChanges = double.NaN;
            }
        }
        /// <summary>
        /// 计算：判定当前压力数据是否全合格
        /// </summary>
        /// <returns></returns>
        public bool IsValidPressureData()
        {
            // True only when ValidSingleSetPoint accepts every set point. An empty PressureData
            // yields true, because Enumerable.All is vacuously true; a null collection makes All
            // throw ArgumentNullException.
            return PressureData.All(spData => ValidSingleSetPoint(spData));
        }
        #endregion
        #region 其他检查
        private CalibrationRecordTestItemStatus _TestItemOfOtherCheck;
        /// <summary>
        /// 其他检查项判定
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfOtherCheck
        {
            get
            {
                return _TestItemOfOtherCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfOtherCheck, value, "TestItemOfOtherCheck");
            }
        }
        /// <summary>
        /// Backing field for the other-check verdict object; it stays null until the getter first
        /// builds the object.
        /// </summary>
        private TestResultItemWithBool _TestItemOfOtherCheckWithCode;
        public TestResultItemWithBool TestItemOfOtherCheckWithCode
        {
            get
            {
                // Created on first read with IsCheck on and IsPass seeded from
                // TestItemOfOtherCheck, then tied to that property through TestItemStatusBinding.
                // The as-cast turns the binding call's result back into TestResultItemWithBool for
                // storage.
                return _TestItemOfOtherCheckWithCode ??
                    (_TestItemOfOtherCheckWithCode = new TestResultItemWithBool("OtherCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfOtherCheck)
                    }.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => TestItemOfOtherCheck) as TestResultItemWithBool);
            }
            set
            {
                // A replacement object is reverse-bound to TestItemOfOtherCheck only when
                // SetPropertyValue reports a real change. Assigning the same object again adds no
                // second binding.
                if (SetPropertyValue(ref _TestItemOfOtherCheckWithCode, value, () => TestItemOfOtherCheckWithCode))
                {
                    value.TestItemStatusReverseBinding<CalibrationRecordTestItemStatus>(() => TestItemOfOtherCheck);
                }
            }
        }

        /// <summary>
        /// 其他检查项判定
        /// </summary>
        public bool DoOtherCheck()
        {
            // An other-check marked NotCalibration counts as passing and returns early, leaving
            // the sub-item statuses and the combined verdict untouched.
            if (TestItemOfOtherCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            // Copying each sub-item's status into its IsPass property can re-enter this method,
            // because those setters call DoOtherCheck when their value changes. The re-entry ends
            // once all three copies match, since SetPropertyValue then reports no change.
            IsPassOxygenPressureGaugeItem = TestItemOfOxygenPressureGaugeWithCode.TestItemStatus;
            IsPassTestIndicatorGaugeItem = TestItemOfTestIndicatorGaugeWithCode.TestItemStatus;
            IsPassDoubleIndicatorItem = TestItemOfDoubleIndicatorWithCode.TestItemStatus;
            // The combined verdict passes only if the oxygen-gauge, indicator-gauge and
            // double-indicator items all pass.
            TestItemOfOtherCheckWithCode.IsPass = TestItemOfOxygenPressureGaugeWithCode.IsPass
                && TestItemOfTestIndicatorGaugeWithCode.IsPass
                && TestItemOfDoubleIndicatorWithCode.IsPass;
            // The status is written back from the combined item, so TestItemOfOtherCheck and its
            // verdict object agree before the result is returned.
            TestItemOfOtherCheck = TestItemOfOtherCheckWithCode.TestItemStatus;
            return TestItemOfOtherCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        private CalibrationRecordTestItemStatus _IsPassOxygenPressureGaugeItem;
        public CalibrationRecordTestItemStatus IsPassOxygenPressureGaugeItem
        {
            get { return _IsPassOxygenPressureGaugeItem; }
            set
            {
                // 只有在数据改变时检查其他
                if (SetPropertyValue(ref _IsPassOxygenPressureGaugeItem, value, "IsPassOxygenPressureGaugeItem"))
                {
                    // Without the change check above, the reassignment inside DoOtherCheck would
                    // call back into this setter without end.
                    DoOtherCheck();
                }
            }
        }
        private TestResultItemWithBool _TestItemOfOxygenPressureGaugeWithCode;
        public TestResultItemWithBool TestItemOfOxygenPressureGaugeWithCode
        {
            get
            {
                // Same lazy create-and-bind pattern as the other-check verdict object, seeded from
                // and bound to IsPassOxygenPressureGaugeItem, with IsCheck always on.
                return _TestItemOfOxygenPressureGaugeWithCode ??
                    (_TestItemOfOxygenPressureGaugeWithCode = new TestResultItemWithBool("OxygenPressureGauge")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(IsPassOxygenPressureGaugeItem)
                    }.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => IsPassOxygenPressureGaugeItem) as TestResultItemWithBool);
            }
            set
            {
                // A replacement object is reverse-bound to IsPassOxygenPressureGaugeItem only when
                // the stored reference actually changed.
                if (SetPropertyValue(ref _TestItemOfOxygenPressureGaugeWithCode, value, () => TestItemOfOxygenPressureGaugeWithCode))
                {
                    value.TestItemStatusReverseBinding<CalibrationRecordTestItemStatus>(() => IsPassOxygenPressureGaugeItem);
                }
            }
        }
        private CalibrationRecordTestItemStatus _IsPassTestIndicatorGaugeItem;
        public CalibrationRecordTestItemStatus IsPassTestIndicatorGaugeItem
        {
            get { return _IsPassTestIndicatorGaugeItem; }
            set
            {
                // As with the oxygen-gauge status, only a real change re-runs DoOtherCheck, which
                // keeps the re-entry from DoOtherCheck finite.
                if (SetPropertyValue(ref _IsPassTestIndicatorGaugeItem, value, "IsPassTestIndicatorGaugeItem"))
                {
                    DoOtherCheck();
                }
            }
        }
        private TestResultItemWithBool _TestItemOfTestIndicatorGaugeWithCode;
        public TestResultItemWithBool TestItemOfTestIndicatorGaugeWithCode
        {
            get
            {
                // Lazily created verdict object seeded from and bound to
                // IsPassTestIndicatorGaugeItem, with IsCheck always on.
                return _TestItemOfTestIndicatorGaugeWithCode ??
                    (_TestItemOfTestIndicatorGaugeWithCode = new TestResultItemWithBool("TestIndicatorGauge")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(IsPassTestIndicatorGaugeItem)
                    }.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => IsPassTestIndicatorGaugeItem) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfTestIndicatorGaugeWithCode, value, () => TestItemOfTestIndicatorGaugeWithCode))
                {
                    value.TestItemStatusReverseBinding<CalibrationRecordTestItemStatus>(() => IsPassTestIndicatorGaugeItem);
                }
            }
        }
        private CalibrationRecordTestItemStatus _IsPassDoubleIndicatorItem;
        public CalibrationRecordTestItemStatus IsPassDoubleIndicatorItem
        {
            get { return _IsPassDoubleIndicatorItem; }
            set
            {
                // As with the other two sub-statuses, only a real change re-runs DoOtherCheck.
                if (SetPropertyValue(ref _IsPassDoubleIndicatorItem, value, "IsPassDoubleIndicatorItem"))
                {
                    DoOtherCheck();
                }
            }
        }
        private TestResultItemWithBool _TestItemOfDoubleIndicatorWithCode;
        public TestResultItemWithBool TestItemOfDoubleIndicatorWithCode
        {
            get
            {
                // Lazily created verdict object seeded from and bound to
                // IsPassDoubleIndicatorItem, with IsCheck always on.
                return _TestItemOfDoubleIndicatorWithCode ??
                    (_TestItemOfDoubleIndicatorWithCode = new TestResultItemWithBool("DoubleIndicator")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(IsPassDoubleIndicatorItem)
                    }.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => IsPassDoubleIndicatorItem) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfDoubleIndicatorWithCode, value, () => TestItemOfDoubleIndicatorWithCode))
                {
                    value.TestItemStatusReverseBinding<CalibrationRecordTestItemStatus>(() => IsPassDoubleIndicatorItem);
                }
            }
        }
        #endregion
        #region 电接点
        private bool _IsCheckElectricContactReadingError;
        /// <summary>
        /// 是否检查电接点示值误差
        /// </summary>
        public bool IsCheckElectricContactReadingError
        {
            get { return _IsCheckElectricContactReadingError; }
            set { SetPropertyValue(ref _IsCheckElectricContactReadingError, value, "IsCheckElectricContactReadingError"); }
        }
        private CalibrationRecordTestItemStatus _TestItemOfElectricContactReadingError;
        /// <summary>
        /// 电接点判定项判定
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfElectricContactReadingError
        {
            get
            {
                return _TestItemOfElectricContactReadingError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfElectricContactReadingError, value, "TestItemOfElectricContactReadingError");
            }
        }

        private TestResultItemWithBool _TestItemOfElectricContactReadingErrorWithCode;
        public TestResultItemWithBool TestItemOfElectricContactReadingErrorWithCode
        {
            get
            {
                // IsCheck copies IsCheckElectricContactReadingError only when the object is first
                // built. Later changes to that flag do not reach an object that already exists.
                return _TestItemOfElectricContactReadingErrorWithCode ??
                    (_TestItemOfElectricContactReadingErrorWithCode = new TestResultItemWithBool("ElectricContactReadingError")
                    {
                        IsCheck = IsCheckElectricContactReadingError,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfElectricContactReadingError)
                    }.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => TestItemOfElectricContactReadingError) as TestResultItemWithBool);
            }
            set
            {
                // Unlike the other-check items, assigning a new object here sets up no reverse
                // binding to TestItemOfElectricContactReadingError.
                SetPropertyValue(ref _TestItemOfElectricContactReadingErrorWithCode, value, () => TestItemOfElectricContactReadingErrorWithCode);
            }
        }
        private CalibrationRecordTestItemStatus _TestItemOfElectricContactDifferentialGapError;
        public CalibrationRecordTestItemStatus TestItemOfElectricContactDifferentialGapError
        {
            get
            {
                return _TestItemOfElectricContactDifferentialGapError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfElectricContactDifferentialGapError, value, "TestItemOfElectricContactDifferentialGapError");
            }
        }

        private TestResultItemWithBool _TestItemOfElectricContactDifferentialGapErrorWithCode;
        public TestResultItemWithBool TestItemOfElectricContactDifferentialGapErrorWithCode
        {
            get
            {
                // The differential-gap item also takes its IsCheck from
                // IsCheckElectricContactReadingError. So both electric-contact verdicts are marked
                // checked or unchecked from the same flag, each at its own creation time.
                return _TestItemOfElectricContactDifferentialGapErrorWithCode ??
                    (_TestItemOfElectricContactDifferentialGapErrorWithCode = new TestResultItemWithBool("DifferentialGap")
                    {
                        IsCheck = IsCheckElectricContactReadingError,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfElectricContactDifferentialGapError)
                    }.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => TestItemOfElectricContactDifferentialGapError) as TestResultItemWithBool);
            }
            set
            {
                // As with the reading-error item, a new object is stored without a reverse binding
                // to its status property.
                SetPropertyValue(ref _TestItemOfElectricContactDifferentialGapErrorWithCode, value, () => TestItemOfElectricContactDifferentialGapErrorWithCode);
            }
        }
        private bool _IsDifferentiatedUpperOrLowerLimit;
        /// <summary>
        /// 是否需要区分设定点偏差的上下限
        /// </summary>
        public bool IsDifferentiatedUpperOrLowerLimit
        {
            get { return _IsDifferentiatedUpperOrLowerLimit; }
            set { SetPropertyValue(ref _IsDifferentiatedUpperOrLowerLimit, value, () => IsDifferentiatedUpperOrLowerLimit); }
        }
        private ObservableCollection<ElectricContactPressureGaugeSetPointData> _ElectricContactPressureData;
        public ObservableCollection<ElectricContactPressureGaugeSetPointData> ElectricContactPressureData
        {
            get { return _ElectricContactPressureData; }
            set { SetPropertyValue(ref _ElectricContactPressureData, value, "ElectricContactPressureData"); }
        }
        private ElectricContactPressureGaugeSetPointData _SelectedElectricContactData;
        public ElectricContactPressureGaugeSetPointData SelectedElectricContactData
        {
            get { return _SelectedElectricContactData; }
            set { SetPropertyValue(ref _SelectedElectricContactData, value, "SelectedElectricContactData"); }
        }
        private double _MaxElectricContactSetPointDeviation;
        public double MaxElectricContactSetPointDeviation
        {
            get { return _MaxElectricContactSetPointDeviation; }
            // Largest electric-contact set-point deviation. Setting it rebuilds a signed text
            // through GetBindingValueWithPlusSign with ReferenceDecimalDigits and the range unit,
            // plus a percent of span rounded by RoundDecimalByPressureAccuracy. On NaN, both texts
            // become "/".
            set
            {
                if (double.IsNaN(value))
                {
                    MaxElectricContactSetPointDeviationStr = "/";
                    MaxElectricContactSetPointDeviationPercentStr = "/";
                }
                else
                {
                    // Requires UUTInfo to be a PressureGaugeInfo, as in the tolerance setters
                    // above.
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    MaxElectricContactSetPointDeviationStr = GetBindingValueWithPlusSign(value, ReferenceDecimalDigits, gInfo.Range.Unit.ToString());
                    MaxElectricContactSetPointDeviationPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(gInfo.Range.Up.P - gInfo.Range.Down.P) * 100, gInfo);
                }
                SetPropertyValue(ref _MaxElectricContactSetPointDeviation, value, "MaxElectricContactSetPointDeviation");
            }
        }
        private string _MaxElectricContactSetPointDeviationStr;
        public string MaxElectricContactSetPointDeviationStr
        {
            get { return _MaxElectricContactSetPointDeviationStr; }
            set { SetPropertyValue(ref _MaxElectricContactSetPointDeviationStr, value, "MaxElectricContactSetPointDeviationStr"); }
        }
        private string _MaxElectricContactSetPointDeviationPercentStr;
        public string MaxElectricContactSetPointDeviationPercentStr
        {
            get { return _MaxElectricContactSetPointDeviationPercentStr; }
            set { SetPropertyValue(ref _MaxElectricContactSetPointDeviationPercentStr, value, "MaxElectricContactSetPointDeviationPercentStr"); }
        }
        private double _MaxElectricContactDifferentialGap;
        public double MaxElectricContactDifferentialGap
        {
            get { return _MaxElectricContactDifferentialGap; }
            // Same pattern for the largest differential gap, except that the text comes from
            // GetBindingValue instead of the plus-sign helper.
            set
            {
                if (double.IsNaN(value))
                {
                    MaxElectricContactDifferentialGapStr = "/";
                    MaxElectricContactDifferentialGapPercentStr = "/";
                }
                else
                {
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    MaxElectricContactDifferentialGapStr = value.GetBindingValue(ReferenceDecimalDigits, gInfo.Range.Unit.ToString());
                    MaxElectricContactDifferentialGapPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(gInfo.Range.Up.P - gInfo.Range.Down.P) * 100, gInfo);
                }
                SetPropertyValue(ref _MaxElectricContactDifferentialGap, value, "MaxElectricContactDifferentialGap");
            }
        }
        private string _MaxElectricContactDifferentialGapStr;
        public string MaxElectricContactDifferentialGapStr
        {
            get { return _MaxElectricContactDifferentialGapStr; }
            set { SetPropertyValue(ref _MaxElectricContactDifferentialGapStr, value, "MaxElectricContactDifferentialGapStr"); }
        }

        private string _MaxElectricContactDifferentialGapPercentStr;
        public string MaxElectricContactDifferentialGapPercentStr
        {
            get { return _MaxElectricContactDifferentialGapPercentStr; }
            set { SetPropertyValue(ref _MaxElectricContactDifferentialGapPercentStr, value, "MaxElectricContactDifferentialGapPercentStr"); }
        }
        private double _ToleranceOfElectricContactSetPointDeviation;
        public double ToleranceOfElectricContactSetPointDeviation
        {
            get { return _ToleranceOfElectricContactSetPointDeviation; }
            // Writes ToleranceOfElectricContactSetPointDeviationStr as ± followed by the value and
            // unit. ToleranceOfElectricContactSetPointDeviationMegnetic writes that same string,
            // so whichever of the two is set last decides the text.
            set
            {
                if (double.IsNaN(value)) ToleranceOfElectricContactSetPointDeviationStr = "/";
                else
                {
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    ToleranceOfElectricContactSetPointDeviationStr = string.Format("±{0}{1}",
                        value.TailComplementZeroToCertainDigits(ReferenceDecimalDigits), gInfo.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfElectricContactSetPointDeviation, value, "ToleranceOfElectricContactSetPointDeviation");
            }
        }
        private double _ToleranceOfElectricContactSetPointDeviationMegnetic;
        public double ToleranceOfElectricContactSetPointDeviationMegnetic
        {
            get { return _ToleranceOfElectricContactSetPointDeviationMegnetic; }
            // The shared text takes the form ±this
            // value~±ToleranceOfElectricContactSetPointDeviation followed by the unit, so the
            // plain tolerance must already hold its final value. For example, 0.08 set here with
            // 0.04 stored there gives ±0.08~±0.04 plus the unit, subject to the digit formatting.
            // A NaN here replaces the shared text with "/" even when the plain tolerance is a
            // number.
            set
            {
                if (double.IsNaN(value)) ToleranceOfElectricContactSetPointDeviationStr = "/";
                else
                {
                    Calibration.UUTInfo.PressureGaugeInfo gInfo = UUTInfo as Calibration.UUTInfo.PressureGaugeInfo;
                    ToleranceOfElectricContactSetPointDeviationStr = string.Format("±{0}~±{1}{2}",
                        value.TailComplementZeroToCertainDigits(ReferenceDecimalDigits),
                        ToleranceOfElectricContactSetPointDeviation.TailComplementZeroToCertainDigits(ReferenceDecimalDigits),
                        gInfo.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfElectricContactSetPointDeviationMegnetic, value, "ToleranceOfElectricContactSetPointDeviationMegnetic");
            }
        }
        #endregion

        #region verdicts of the data program's items

        /// <summary>
        /// Each verdict in this region starts as Pass and is stored with a plain change
        /// notification. No recomputation is attached to any of them.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the first appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set { SetPropertyValue(ref _IsPassFirstItem, value, "IsPassFirstItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the second appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSecondItem
        {
            get { return _IsPassSecondItem; }
            set { SetPropertyValue(ref _IsPassSecondItem, value, "IsPassSecondItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the third appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassThirdItem
        {
            get { return _IsPassThirdItem; }
            set { SetPropertyValue(ref _IsPassThirdItem, value, "IsPassThirdItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassZeroError = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the zero error item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassZeroError
        {
            get { return _IsPassZeroError; }
            set { SetPropertyValue(ref _IsPassZeroError, value, "IsPassZeroError"); }
        }
        private CalibrationRecordTestItemStatus _IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the indicator smoothness item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassIndicatorSmothnessItem
        {
            get { return _IsPassIndicatorSmothnessItem; }
            set { SetPropertyValue(ref _IsPassIndicatorSmothnessItem, value, "IsPassIndicatorSmothnessItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the insulation resistance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set { SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the insulation strength item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set { SetPropertyValue(ref _IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"); }
        }
        #endregion
    }
}
