/*
 * Holds the tolerance values and pass/fail check items of a locomotive pressure gauge calibration
 * record for JJG193_2007_TestData. CalculateToleranceOfPressureData takes the full-scale span and
 * the accuracy-grade percentages and derives the reading-error tolerances from them. It then
 * derives the hysteresis, tapped-change and two-pointer tolerances from those values, and uses NaN
 * for any item that is not calibrated. Each tolerance setter shown here also writes a display
 * string, which is "/" for NaN and otherwise the formatted number. Each check item pairs a status
 * property with a lazily built TestResultItemWithBool wrapper, and its Do* method copies the
 * wrapper's status back. Initialize resets the record, picks the calculation methods from global
 * settings, and then builds the profile and the grouped data lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain;
using Newtonsoft.Json;
using Cal2.Wpf.CommonResx;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJG193_2007_TestData
    /// </summary>
    public partial class JJG193_2007_TestData : TestDataBase
    {
        /// <summary>
        /// 回程误差的允差值-公共的
        /// </summary>
        public double ToleranceOfHysteresisErrorCommon
        {
            get { return _ToleranceOfHysteresisErrorCommon; }
            set
            {
                // NaN is the marker CalculateToleranceOfPressureData writes when the item is not
                // calibrated, so the display string becomes "/" instead of a number.
                if (double.IsNaN(value))
                    ToleranceOfHysteresisErrorCommonStr = "/";
                else
                {
                    // Precondition: for any non-NaN value UUTInfo must be a
                    // LocomotivePressureGaugeInfo. Otherwise the as-cast yields null and
                    // inst.Range below throws.
                    var inst = UUTInfo as LocomotivePressureGaugeInfo;
                    // The number is passed through TailComplementZeroToCertainDigits with
                    // UUTDecimalDigits, and the range unit's text is appended directly with no
                    // separator.
                    ToleranceOfHysteresisErrorCommonStr = string.Format("{0}{1}"
            , DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits)
            , inst.Range.Unit.ToString());
                }
                // The display string is assigned before the backing field, so anything reacting to
                // the change of the number already sees the matching string.
                SetPropertyValue(ref _ToleranceOfHysteresisErrorCommon, value);
            }
        }

        /// <summary>
        /// 回程误差的允差值-公共的的显示字符
        /// </summary>
        public string ToleranceOfHysteresisErrorCommonStr
        {
            // The string is written by the numeric setter above. Setting it directly changes only
            // the text, never the number.
            get { return _ToleranceOfHysteresisErrorCommonStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisErrorCommonStr, value);
            }
        }


        /// <summary>
        /// 指针重合度误差的允差值[Pa]
        /// </summary>
        public double ToleranceOfTwoPointerReading0
        {
            get { return _ToleranceOfTwoPointerReading0; }
            set
            {
                // As with the hysteresis value, NaN means not calibrated and is shown as "/".
                if (double.IsNaN(value))
                    ToleranceOfTwoPointerReadingStr0 = "/";
                else
                {
                    var inst = UUTInfo as LocomotivePressureGaugeInfo;
                    // The format has only {0}, so this string holds the number without a unit,
                    // unlike ToleranceOfTwoPointerReadingStr and the Common string. UUTInfo must
                    // still be a LocomotivePressureGaugeInfo, because inst.Range is evaluated for
                    // the argument list.
                    ToleranceOfTwoPointerReadingStr0 =
                        string.Format("{0}"
            , DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits)
            , inst.Range.Unit.ToString());
                }
                // String first, field second, in the same order as the other tolerance setters.
                SetPropertyValue(ref _ToleranceOfTwoPointerReading0, value);
            }
        }
        /// <summary>
        /// 指针重合度误差的允差值[Pa]的显示字符
        /// </summary>
        public string ToleranceOfTwoPointerReadingStr0
        {
            get { return _ToleranceOfTwoPointerReadingStr0; }
            set
            {
                SetPropertyValue(ref _ToleranceOfTwoPointerReadingStr0, value);
            }
        }

        /// <summary>
        /// 指针重合度误差的允差值[Pa]
        /// </summary>
        public double ToleranceOfTwoPointerReading90
        {
            get { return _ToleranceOfTwoPointerReading90; }
            set
            {
                // NaN gives "/" here too.
                if (double.IsNaN(value))
                    ToleranceOfTwoPointerReadingStr90 = "/";
                else
                {
                    var inst = UUTInfo as LocomotivePressureGaugeInfo;
                    // This string also uses a single-placeholder format, so the 90 value is shown
                    // without its unit, exactly like the 0 value.
                    ToleranceOfTwoPointerReadingStr90 =
                        string.Format("{0}"
            , DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits)
            , inst.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfTwoPointerReading90, value);
            }
        }
        /// <summary>
        /// 指针重合度误差的允差值[Pa]的显示字符
        /// </summary>
        public string ToleranceOfTwoPointerReadingStr90
        {
            get { return _ToleranceOfTwoPointerReadingStr90; }
            set
            {
                SetPropertyValue(ref _ToleranceOfTwoPointerReadingStr90, value);
            }
        }
        /// <summary>
        /// 指针重合度误差的允差值[Pa]
        /// </summary>
        public double ToleranceOfTwoPointerReading
        {
            get { return _ToleranceOfTwoPointerReading; }
            set
            {
                // NaN gives "/".
                if (double.IsNaN(value))
                    ToleranceOfTwoPointerReadingStr = "/";
                else
                {
                    var inst = UUTInfo as LocomotivePressureGaugeInfo;
                    // Unlike the 0 and 90 variants, this string appends the range unit after the
                    // number.
                    ToleranceOfTwoPointerReadingStr = string.Format("{0}{1}"
            , DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits)
            , inst.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfTwoPointerReading, value);
            }
        }

        /// <summary>
        /// 指针重合度误差的允差值[Pa]的显示字符
        /// </summary>
        public string ToleranceOfTwoPointerReadingStr
        {
            get { return _ToleranceOfTwoPointerReadingStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfTwoPointerReadingStr, value);
            }
        }


        /// <summary>
        /// 指针重合度误差的允差值[Pa]-公共的
        /// </summary>
        public double ToleranceOfTwoPointerReadingCommon
        {
            get { return _ToleranceOfTwoPointerReadingCommon; }
            set
            {
                // NaN gives "/".
                if (double.IsNaN(value))
                    ToleranceOfTwoPointerReadingCommonStr = "/";
                else
                {
                    var inst = UUTInfo as LocomotivePressureGaugeInfo;
                    // The number is followed by the range unit, which matches the unit the common
                    // reading tolerance is converted into in CalculateToleranceOfPressureData.
                    ToleranceOfTwoPointerReadingCommonStr =
                        string.Format("{0}{1}"
            , DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits)
            , inst.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfTwoPointerReadingCommon, value);
            }
        }

        /// <summary>
        /// 指针重合度误差的允差值[Pa]-公共的的显示字符
        /// </summary>
        public string ToleranceOfTwoPointerReadingCommonStr
        {
            get { return _ToleranceOfTwoPointerReadingCommonStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfTwoPointerReadingCommonStr, value);
            }
        }

        /// <summary>
        /// 计算示值误差、回程误差等值
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            //计算单位10kPa及其中数据
            var pgInfo = UUTInfo as LocomotivePressureGaugeInfo;
            // Abs makes the span independent of which range end is larger. For example, a range
            // from 0 to 1 MPa gives fsP = 1,000,000 if P is in Pa.
            var fsP = Math.Abs(pgInfo.Range.Up.P - pgInfo.Range.Down.P); //获得量程线Pa表示的值
            // AccuracyGrades must be a LocomotiveAccuracyGradesSetting, or gs is null and the next
            // line throws.
            var gs = AccuracyGrades as LocomotiveAccuracyGradesSetting;
            // The two percentages are the accuracy tolerances for the 0–90% and 90–100% parts of
            // the range, looked up from the gauge's full-scale accuracy class.
            var fsAt0_90 = gs.GetAccuracyTolerance0_90(pgInfo.Accuracy.FSPercent);
            var fsAt90_100 = gs.GetAccuracyTolerance90_100(pgInfo.Accuracy.FSPercent);
            //示值误差，整体误差-----------------------------------------------------------
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown &&
                    this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The tolerance is the span times the percentage divided by 100, rounded to 8
                // decimals. For example, fsP = 1,000,000 and fsAt0_90 = 1.6 give 16,000.
                this.ToleranceOfReading0 = Math.Round(fsP * fsAt0_90 * 0.01, 8);
                this.ToleranceOfReading90 = Math.Round(fsP * fsAt90_100 * 0.01, 8);
                // The overall reading tolerance is the stricter-looking larger of the two band
                // values. For example, 16,000 and 25,000 give 25,000.
                this.ToleranceOfReading = Math.Max(this.ToleranceOfReading0, this.ToleranceOfReading90);
                // The common tolerance does not depend on accuracy. It is a fixed 10 kPa expressed
                // in the gauge's range unit, for example 0.01 when the unit is MPa.
                this.ToleranceOfReadingCommon = Math.Round(Pressure.ConvertTo(new Pressure(10, "kPa"), pgInfo.Range.Unit).P, 8);
            }
            else
            {
                // The chained assignment evaluates right to left, so ToleranceOfReading0 is set
                // first and Common last, all to NaN. These NaNs flow into the steps below.
                this.ToleranceOfReadingCommon = this.ToleranceOfReading = this.ToleranceOfReading90 = this.ToleranceOfReading0 = double.NaN;
            }
            // This step must run after the reading tolerances are set, because it copies them. If
            // reading error is skipped but hysteresis is not, Abs(NaN) keeps these values NaN.
            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown &&
                    this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The hysteresis tolerances equal the reading tolerances in magnitude, for example
                // 16,000 stays 16,000.
                this.ToleranceOfHysteresisError0 = Math.Abs(this.ToleranceOfReading0);
                this.ToleranceOfHysteresisError90 = Math.Abs(this.ToleranceOfReading90);
                this.ToleranceOfHysteresisError = Math.Abs(this.ToleranceOfReading);
                this.ToleranceOfHysteresisErrorCommon = Math.Abs(this.ToleranceOfReadingCommon);
            }
            else
            {
                // NaN marks every hysteresis tolerance as not calibrated, and the Common setter
                // turns its string into "/".
                this.ToleranceOfHysteresisErrorCommon = this.ToleranceOfHysteresisError = this.ToleranceOfHysteresisError90 = this.ToleranceOfHysteresisError0 = double.NaN;
            }
            if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown &&
                    this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The tapped-change tolerance is half the reading tolerance, rounded to 8
                // decimals. For example, 16,000 becomes 8,000 and a common 0.01 becomes 0.005.
                this.ToleranceOfTappedChanges0 = Math.Round(Math.Abs(this.ToleranceOfReading0) / 2, 8);
                this.ToleranceOfTappedChanges90 = Math.Round(Math.Abs(this.ToleranceOfReading90) / 2, 8);
                this.ToleranceOfTappedChanges = Math.Round(Math.Abs(this.ToleranceOfReading) / 2, 8);
                this.ToleranceOfTappedChangesCommon = Math.Round(Math.Abs(this.ToleranceOfReadingCommon) / 2, 8);
            }
            else
            {
                // All four tapped-change tolerances become NaN when the item is Unknown or
                // NotCalibration.
                this.ToleranceOfTappedChangesCommon = this.ToleranceOfTappedChanges = this.ToleranceOfTappedChanges90 = this.ToleranceOfTappedChanges0 = double.NaN;
            }
            //机车互示
            if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == 100100020)//机车互示
            {
                // Both conditions test the two-pointer item's own status.
                if (this.TestItemOfTwoPointerReadingError != CalibrationRecordTestItemStatus.Unknown &&
                    this.TestItemOfTwoPointerReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // These values are only written for sub-type 100100020. For other gauges the
                    // two-pointer tolerances keep whatever they held before this call. Each one is
                    // the magnitude of the matching reading tolerance.
                    this.ToleranceOfTwoPointerReading0 = Math.Abs(this.ToleranceOfReading0);
                    this.ToleranceOfTwoPointerReading90 = Math.Abs(this.ToleranceOfReading90);
                    this.ToleranceOfTwoPointerReading = Math.Abs(this.ToleranceOfReading);
                    this.ToleranceOfTwoPointerReadingCommon = Math.Abs(this.ToleranceOfReadingCommon);
                }
                else
                {
                    // NaN sets all four two-pointer display strings to "/".
                    this.ToleranceOfTwoPointerReadingCommon = this.ToleranceOfTwoPointerReading = this.ToleranceOfTwoPointerReading90 = this.ToleranceOfTwoPointerReading0 = double.NaN;
                }
            }
        }

        /// <summary>
        /// 判单压力值录入是否正确
        /// </summary>
        public bool IsValidPressureData()
        {
            // All stops at the first set point that ValidSingleSetPoint rejects, and it returns
            // true when PressureData is empty.
            return PressureData.All(spData =>
                    ValidSingleSetPoint(spData));
        }

        /// <summary>
        /// 是否检定合格零位误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set
            {
                SetPropertyValue(ref _TestItemOfIsPassZeroError, value, "TestItemOfIsPassZeroError", true);
            }
        }

        /// <summary>
        /// 是否检定合格零位误差值（备用-结合界面交互）
        /// </summary>
        public TestResultItemWithBool TestItemOfIsPassZeroErrorWithCode
        {
            get
            {
                // The first get builds the wrapper with IsCheck true and IsPass from the current
                // status, and hands it to TestItemStatusBinding with the status property. The
                // result is cached, so later gets return the same instance.
                return _TestItemOfIsPassZeroErrorWithCode
                    ?? (_TestItemOfIsPassZeroErrorWithCode = new TestResultItemWithBool("ZeroError")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIsPassZeroError)
                    }.TestItemStatusBinding(() => TestItemOfIsPassZeroError) as TestResultItemWithBool);
            }
            set
            {
                // The reverse binding is attached only when SetPropertyValue reports a change.
                // Assigning the same wrapper again does not rebind it.
                if (SetPropertyValue(ref _TestItemOfIsPassZeroErrorWithCode, value, () => TestItemOfIsPassZeroErrorWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIsPassZeroError);
                }
            }
        }

        /// <summary>
        /// 是否检定合格零位误差
        /// -校准完成后，如果有不合格的项，应该返回false，否则返回true
        /// </summary>
        public bool DoIsPassZeroError()
        {
            // An item marked NotCalibration counts as passing and keeps its status. In every other
            // case the status is overwritten from the wrapper, which is created here if no one has
            // read it yet.
            if (this.TestItemOfIsPassZeroError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfIsPassZeroError = TestItemOfIsPassZeroErrorWithCode.TestItemStatus;
            // Only Pass returns true. UnPass, InCalibration and Unknown all return false.
            return TestItemOfIsPassZeroErrorWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 指针平稳性
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicatorSmothness, value, "TestItemOfIndicatorSmothness", true);
            }
        }
        /// <summary>
        /// 指针平稳性值(备用在UI上绑定)
        /// </summary>
        public TestResultItemWithBool TestItemOfIndicatorSmothnessWithCode
        {
            get
            {
                // Same lazy pattern as the zero-error wrapper, with the key "IndicatorSmothness".
                return _TestItemOfIndicatorSmothnessWithCode
                    ?? (_TestItemOfIndicatorSmothnessWithCode = new TestResultItemWithBool("IndicatorSmothness")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIndicatorSmothness)
                    }.TestItemStatusBinding(() => TestItemOfIndicatorSmothness) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfIndicatorSmothnessWithCode, value, () => TestItemOfIndicatorSmothnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIndicatorSmothness);
                }
            }
        }

        /// <summary>
        /// 指针平稳性
        /// -校准完成后，如果有不合格的项，应该返回false，否则返回true
        /// </summary>
        public bool DoIndicatorSmothness()
        {
            // NotCalibration short-circuits to true. Otherwise the wrapper's status replaces the
            // stored status, and only Pass returns true.
            if (this.TestItemOfIndicatorSmothness == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfIndicatorSmothness = TestItemOfIndicatorSmothnessWithCode.TestItemStatus;
            return TestItemOfIndicatorSmothnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 双管是否连通
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfDoublePipeConnectivity
        {
            get { return _TestItemOfDoublePipeConnectivity; }
            set
            {
                SetPropertyValue(ref _TestItemOfDoublePipeConnectivity, value, "TestItemOfDoublePipeConnectivity", true);
            }
        }
        /// <summary>
        /// 双管是否连通(备用在UI上绑定)
        /// </summary>
        public TestResultItemWithBool TestItemOfDoublePipeConnectivityWithCode
        {
            get
            {
                // Same lazy pattern, but the wrapper key is "TubeConnectivity" rather than the
                // property's own name.
                return _TestItemOfDoublePipeConnectivityWithCode
                    ?? (_TestItemOfDoublePipeConnectivityWithCode = new TestResultItemWithBool("TubeConnectivity")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfDoublePipeConnectivity)
                    }.TestItemStatusBinding(() => TestItemOfDoublePipeConnectivity) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfDoublePipeConnectivityWithCode, value, () => TestItemOfDoublePipeConnectivityWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfDoublePipeConnectivity);
                }
            }
        }

        /// <summary>
        /// 双管是否连通
        /// -校准完成后，如果有不合格的项，应该返回false，否则返回true
        /// </summary>
        public bool DoDoublePipeConnectivity()
        {
            // NotCalibration returns true. Otherwise the wrapper's status is copied back, and only
            // Pass counts as passing.
            if (this.TestItemOfDoublePipeConnectivity == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfDoublePipeConnectivity = TestItemOfDoublePipeConnectivityWithCode.TestItemStatus;
            return TestItemOfDoublePipeConnectivityWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 振动试验后的指针示值变化量
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfVibrationDurability
        {
            get { return _TestItemOfVibrationDurability; }
            set
            {
                SetPropertyValue(ref _TestItemOfVibrationDurability, value, "TestItemOfVibrationDurability", true);
            }
        }
        /// <summary>
        /// 振动试验后的指针示值变化量(备用在UI上绑定)
        /// </summary>
        public TestResultItemWithBool TestItemOfVibrationDurabilityWithCode
        {
            get
            {
                return _TestItemOfVibrationDurabilityWithCode
                    ?? (_TestItemOfVibrationDurabilityWithCode = new TestResultItemWithBool("VibrationDurability")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfVibrationDurability)
                    }.TestItemStatusBinding(() => TestItemOfVibrationDurability) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfVibrationDurabilityWithCode, value, () => TestItemOfVibrationDurabilityWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfVibrationDurability);
                }
            }
        }

        /// <summary>
        /// 振动试验后的指针示值变
        /// -校准完成后，如果有不合格的项，应该返回false，否则返回true
        /// </summary>
        public bool DoVibrationDurability()
        {
            // Same rule as the other Do* methods: NotCalibration passes untouched, and otherwise
            // the wrapper decides and only Pass is true.
            if (this.TestItemOfVibrationDurability == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfVibrationDurability = TestItemOfVibrationDurabilityWithCode.TestItemStatus;
            return TestItemOfVibrationDurabilityWithCode.TestItemStatus
                         == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 其他检查项
        /// 这个合成的项由以下几项组成：
        /// 双管是否连通，振动试验后的指针示值变化量
        /// 双管是否连通
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfOtherCheck
        {
            get
            {
                // This initial value is always replaced by one of the branches below.
                CalibrationRecordTestItemStatus ret = CalibrationRecordTestItemStatus.NotCalibration;
                var testItems = new List<CalibrationRecordTestItemStatus>();
                // Sub-items that are NotCalibration or Unknown are left out of the combined
                // result.
                if (TestItemOfDoublePipeConnectivity != CalibrationRecordTestItemStatus.NotCalibration
                   && TestItemOfDoublePipeConnectivity != CalibrationRecordTestItemStatus.Unknown)
                {
                    testItems.Add(TestItemOfDoublePipeConnectivity);
                }
                if (TestItemOfVibrationDurability != CalibrationRecordTestItemStatus.NotCalibration
                   && TestItemOfVibrationDurability != CalibrationRecordTestItemStatus.Unknown)
                {
                    testItems.Add(TestItemOfVibrationDurability);
                }
                // An item still in calibration outranks every other status. After that, all-Pass
                // gives Pass and anything else gives UnPass. If both sub-items are left out, the
                // list is empty and the result is NotCalibration.
                if (testItems.Count == 0)
                    ret = CalibrationRecordTestItemStatus.NotCalibration;
                else if (testItems.Any(i => i == CalibrationRecordTestItemStatus.InCalibration))
                    ret = CalibrationRecordTestItemStatus.InCalibration;
                else if (testItems.All(i => i == CalibrationRecordTestItemStatus.Pass))
                    ret = CalibrationRecordTestItemStatus.Pass;
                else
                    ret = CalibrationRecordTestItemStatus.UnPass;
                // Worked case: DoublePipeConnectivity Pass and VibrationDurability NotCalibration
                // give the list [Pass], so the result is Pass. Pass with UnPass gives UnPass.
                return ret;
            }
            set
            {
                // The getter derives its result from the two sub-items on every read, whatever
                // value is stored here.
                SetPropertyValue(ref _TestItemOfOtherCheck, value,
                    () => TestItemOfOtherCheck);
            }
        }

        /// <summary>
        /// 其他检查项(备用在UI上绑定)
        /// </summary>
        public TestResultItemWithBool TestItemOfOtherCheckWithCode
        {
            get
            {
                // Unlike the other wrappers, this one starts with IsCheck false. It is bound to
                // the derived combined status instead of a stored one.
                return _TestItemOfOtherCheckWithCode
                    ?? (_TestItemOfOtherCheckWithCode = new TestResultItemWithBool("OtherCheck")
                    {
                        IsCheck = false,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfOtherCheck)
                    }.TestItemStatusBinding(() => TestItemOfOtherCheck) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfOtherCheckWithCode, value, () => TestItemOfOtherCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfOtherCheck);
                }
            }
        }

        /// <summary>
        /// 超压变形记录（v1.9.0.0新增）
        /// </summary>
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return _OverPressureRecord; }
            // Notification fires only when the whole list is replaced. Adding to or removing from
            // the existing list does not go through this setter.
            set { SetPropertyValue(ref _OverPressureRecord, value, () => OverPressureRecord); }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first, then Clear resets this record's own data before
            // the calculation methods are chosen.
            base.Initialize();
            this.Clear();
            //计算方法
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Unknown ?
                GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod
                : GlobalParam.Instance.CalculationMethod;
            //未受拍动示值误差的过程量计算方法
            this.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.Unknow ?
                GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue
                : GlobalParam.Instance.CalculationMethodAboutNotTappedValue;
            //初始化Profile和分组测试数据列表
            this.InitilizeProfile();
            // The grouped test data list is built after the profile, and both run after the two
            // calculation methods are set. For each method, a global value of Unknown falls back
            // to the locomotive pressure gauge's own setting.
            this.InitilizeGroupedTestDataList();
        }
    }
}
