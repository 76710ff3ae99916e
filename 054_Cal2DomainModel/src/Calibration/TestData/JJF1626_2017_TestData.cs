/*
 * Holds the readings, limits and per-item verdicts for calibrating a non-invasive blood pressure
 * simulator, and turns them into pass, fail or in-calibration results. Initialize clears the
 * state, derives rounding digits from the device resolution and builds the per-point collections
 * from the calibration profile. Calculate then runs each test item in a fixed order, collects
 * failure text into NoPassContent and sets a combined TestResult. Each item keeps a
 * CalibrationRecordTestItemStatus that InitialCalibrationItems syncs from settings matched by code
 * string. Set-point objects carry a TestData back reference that the calculations and DataMapping
 * point at this instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Core.Services;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJF1626-2017-3.15无创血压模拟器校准测试数据
    /// </summary>
    [Serializable]
    public class JJF1626_2017_TestData : TestDataBase
    {
        #region 属性及字段

        /// <summary>
        /// 外观检查结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 外观检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            // Plain status store for the appearance item. It starts at Pass, and the bound item
            // below seeds its IsPass from this value when it is first created.
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
            }
        }

        /// <summary>
        /// 外观检查绑定结果代码
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;

        /// <summary>
        /// 外观检查绑定结果代码
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // The bound item is created lazily on first read. Its IsPass is seeded from the
                // current status, and TestItemStatusBinding ties it to TestItemOfAppearanceCheck.
                // The as cast yields null if the binding call returns some other type.
                if (_TestItemOfAppearanceCheckWithCode == null)
                {
                    _TestItemOfAppearanceCheckWithCode = (new TestResultItemWithBool("AppearanceCheck") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck) }
                                                         .TestItemStatusBinding(() => TestItemOfAppearanceCheck)) as TestResultItemWithBool;
                }
                return _TestItemOfAppearanceCheckWithCode;
            }
            set
            {
                // The reverse binding is attached only when SetPropertyValue reports a change, so
                // assigning the same instance again does nothing. ImportOtherItemTestData uses
                // this setter to take another record's appearance item.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary>
        /// 进行外观检查
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // NotCalibration means the item is skipped, so it counts as passed and the status is
            // left alone. Otherwise the status held by the bound item is copied back into
            // TestItemOfAppearanceCheck, and only Pass returns true. InCalibration or UnPass
            // returns false, and Calculate then adds the appearance line to the failure text.
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            this.TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 静态压力检查结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfStaticRangeCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 静态压力检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStaticRangeCheck
        {
            // Plain status store for the static pressure range check. It starts at Pass, like the
            // appearance status.
            get
            {
                return _TestItemOfStaticRangeCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfStaticRangeCheck, value, "TestItemOfStaticRangeCheck", true);
            }
        }

        /// <summary>
        /// 静态压力范围检查绑定结果代码
        /// </summary>
        private TestResultItemWithBool _TestItemOfStaticRangeCheckWithCode;

        /// <summary>
        /// 静态压力范围检查绑定结果代码
        /// </summary>
        public TestResultItemWithBool TestItemOfStaticRangeCheckWithCode
        {
            get
            {
                // Built lazily in the same way as the appearance item, using its own code. That
                // code is how InitialCalibrationItems finds its setting.
                if (_TestItemOfStaticRangeCheckWithCode == null)
                {
                    _TestItemOfStaticRangeCheckWithCode = (new TestResultItemWithBool("StaticPressureRange") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfStaticRangeCheck)}
                                                            .TestItemStatusBinding(() => TestItemOfStaticRangeCheck)) as TestResultItemWithBool;
                }
                return _TestItemOfStaticRangeCheckWithCode;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfStaticRangeCheckWithCode, value, () => TestItemOfStaticRangeCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfStaticRangeCheck);
                }
            }
        }

        /// <summary>
        /// 进行静态压力检查
        /// </summary>
        public bool DoStaticRangeCheck()
        {
            // Same rule as DoAppearanceCheck. Skipped items count as passed; otherwise the status
            // is taken from the bound item, and only Pass succeeds.
            if (this.TestItemOfStaticRangeCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            this.TestItemOfStaticRangeCheck = TestItemOfStaticRangeCheckWithCode.TestItemStatus;
            return TestItemOfStaticRangeCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 计算方式
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.NUII;

        /// <summary>
        /// 计算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            // Initialize overwrites this from the global parameters. CalculateSingleSetPoint reads
            // it: with ONII, the profile set point replaces the entered reference values in both
            // directions.
            get { return _CalculationMethod; }
            set
            {
                SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod");
            }
        }

        #region 静态压力示值误差

        /// <summary>
        /// 静态压力示值误差检查结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfStaticPressureError;

        /// <summary>
        /// 静态压力示值误差检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStaticPressureError
        {
            // Unlike the two checks above, this status has no initializer, so it holds the enum's
            // default until Clear or InitilizeProfile sets it.
            get
            {
                return _TestItemOfStaticPressureError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfStaticPressureError, value, "TestItemOfStaticPressureError");
            }
        }

        /// <summary>
        /// 静态压力示值误差检查绑定结果代码
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // A new item is built on every read, carrying only the current
                // TestItemOfStaticPressureError. It is passed to GetCalItemSettingTxt when the
                // failure line is built. Nothing set on the returned object is kept.
                return new TestResultItemWithBool("StaticPressureIndicationError") { TestItemStatus = TestItemOfStaticPressureError };
            }
        }

        /// <summary>
        /// 每个校准点的最终结果(静态压力示值误差)
        /// </summary>
        private ObservableCollection<BloodPressureSimulatorSetPointFinalResult> _SetPointResult;

        /// <summary>
        /// 每个校准点的最终结果(静态压力示值误差)
        /// </summary>
        public ObservableCollection<BloodPressureSimulatorSetPointFinalResult> SetPointResult
        {
            get
            {
                // Holds one entry per profile point. Each entry groups the round-trip entries of
                // every cycle that share its SequenceNumber, and CalculateAllSetpointsError fills
                // those groups.
                return _SetPointResult;
            }
            set
            {
                SetPropertyValue(ref _SetPointResult, value, "SetPointResult");
            }
        }

        /// <summary>
        /// 静态压力示值误差数据
        /// </summary>
        private ObservableCollection<RoundTripBloodPressureSimulatorSetPointData> _PressureData;

        /// <summary>
        /// 静态压力示值误差数据
        /// </summary>
        public ObservableCollection<RoundTripBloodPressureSimulatorSetPointData> PressureData
        {
            // Holds Cycles entries per profile point, all carrying that point's 1-based
            // SequenceNumber. The per-point results in SetPointResult gather these entries by that
            // number.
            get { return _PressureData; }
            set
            {
                SetPropertyValue(ref _PressureData, value, "PressureData");
            }
        }

        /// <summary>
        /// 分组的校准数据
        /// </summary>
        [NonSerialized]
        private System.Windows.Data.ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// 分组的校准数据
        /// </summary>
        public System.Windows.Data.ListCollectionView GroupedTestDataList
        {
            // The backing field is marked NonSerialized, so it is null after binary
            // deserialization until InitilizeGroupedTestDataList builds it again.
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        /// <summary>
        /// 静态压力最大允许误差
        /// </summary>
        private double _ToleranceOfStaticPressure;

        /// <summary>
        /// 静态压力最大允许误差
        /// </summary>
        public double ToleranceOfStaticPressure
        {
            get { return _ToleranceOfStaticPressure; }
            set
            {
                // NaN clears the display string to empty; Clear and
                // CalculateToleranceOfPressureData use NaN this way. Any other value is shown with
                // a ± prefix, rounded to ReferenceDecimalDigits (one place more than the device
                // shows) and followed by the device range unit. A non-NaN value needs UUTInfo to
                // be a BloodPressureSimulatorInfo.
                if (double.IsNaN(value))
                    ToleranceOfStaticPressureStr = "";
                else
                {
                    BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
                    ToleranceOfStaticPressureStr = string.Format("±{0}{1}", DecimalDigitsRound.Round(value, ReferenceDecimalDigits), t.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfStaticPressure, value, "ToleranceOfStaticPressure");
            }
        }

        /// <summary>
        /// 静态压力最大允许误差字符串
        /// </summary>
        private string _ToleranceOfStaticPressureStr;

        /// <summary>
        /// 静态压力最大允许误差字符串
        /// </summary>
        public string ToleranceOfStaticPressureStr
        {
            get { return _ToleranceOfStaticPressureStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfStaticPressureStr, value, "ToleranceOfStaticPressureStr");
            }
        }

        /// <summary>
        /// 静态压力最大示值误差
        /// </summary>
        private double _MaxIndicatingOfStaticPressureError;

        /// <summary>
        /// 静态压力最大示值误差
        /// </summary>
        public double MaxIndicatingOfStaticPressureError
        {
            // Holds the signed reading error of largest magnitude across all set points, as chosen
            // by PressureDataCalculator.GetAbsMaxValue in CalculateAllSetpointsError.
            get { return _MaxIndicatingOfStaticPressureError; }
            set
            {
                // Uses the same pattern as the tolerance, but rounds to UUTDecimalDigits and adds
                // no sign prefix, so a negative extreme shows its minus sign.
                // InitialCalibrationItems may also write a status name straight into the string.
                if (double.IsNaN(value))
                    MaxIndicatingOfStaticPressureErrorStr = "";
                else
                {
                    BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
                    MaxIndicatingOfStaticPressureErrorStr = string.Format("{0}{1}", DecimalDigitsRound.Round(value, UUTDecimalDigits), t.Range.Unit.ToString());
                }
                SetPropertyValue(ref _MaxIndicatingOfStaticPressureError, value, "MaxIndicatingOfStaticPressureError");
            }
        }

        /// <summary>
        /// 静态压力最大示值误差字符串
        /// </summary>
        private string _MaxIndicatingOfStaticPressureErrorStr;

        /// <summary>
        /// 静态压力最大示值误差字符串
        /// </summary>
        public string MaxIndicatingOfStaticPressureErrorStr
        {
            get { return _MaxIndicatingOfStaticPressureErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxIndicatingOfStaticPressureErrorStr, value, "MaxIndicatingOfStaticPressureErrorStr");
            }
        }

        /// <summary>
        /// 静态压力示值误差结果消息
        /// </summary>
        public String StaticPressureResultMessage { get; set; }
        #endregion

        #region 模拟血压范围检查结果

        /// <summary>
        /// 模拟血压范围检查结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSimulateBloodPressureRange;

        /// <summary>
        /// 模拟血压范围检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSimulateBloodPressureRange
        {
            // Set by CalculateSimulateBloodPressureRangeItemResult and by InitialCalibrationItems.
            // Clear resets it to Unknown.
            get
            {
                return _TestItemOfSimulateBloodPressureRange;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfSimulateBloodPressureRange, value, "TestItemOfSimulateBloodPressureRange", true);
            }
        }

        /// <summary>
        /// 模拟血压范围检查绑定结果代码
        /// </summary>
        public TestResultItemWithBool TestItemOfSimulateBloodPressureRangeWithCode
        {
            get
            {
                // Rebuilt on every read with the current status, like the other result items
                // without a backing field. Changes made to the returned object are not kept.
                return new TestResultItemWithBool("SimulateBloodPressureRange") { TestItemStatus = TestItemOfSimulateBloodPressureRange };
            }
        }

        /// <summary>
        /// 模拟血压范围检查校准点
        /// </summary>
        private ObservableCollection<BloodPressureSimulatorBloodRangeSetPointData> _RangeSetPointData;

        /// <summary>
        /// 模拟血压范围检查校准点
        /// </summary>
        public ObservableCollection<BloodPressureSimulatorBloodRangeSetPointData> RangeSetPointData
        {
            get
            {
                // Holds one entry per range set point in profile order. Each entry's Passed stays
                // null until its own calculation runs.
                return _RangeSetPointData;
            }
            set
            {
                SetPropertyValue(ref _RangeSetPointData, value, "RangeSetPointData");
            }
        }
        #endregion

        #region 血压重复性结果

        /// <summary>
        /// 重复性的幅值的有效小数位数
        /// </summary>
        private int _RepeatabilityAmplitudeDigits;

        /// <summary>
        /// 重复性的幅值的有效小数位数
        /// </summary>
        public int RepeatabilityAmplitudeDigits
        {
            get { return _RepeatabilityAmplitudeDigits; }
            // Set by InitilizeRepeatabilityAmplitudeDigits. It equals the device digits unless the
            // profile measures an electrical signal amplitude.
            set { SetPropertyValue(ref _RepeatabilityAmplitudeDigits, value, () => RepeatabilityAmplitudeDigits); }
        }

        /// <summary>
        /// 重复性检查结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfRepeatability;

        /// <summary>
        /// 重复性检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfRepeatability
        {
            get
            {
                return _TestItemOfRepeatability;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfRepeatability, value, "TestItemOfRepeatability", true);
            }
        }

        /// <summary>
        /// 重复性检查绑定结果代码
        /// </summary>
        public TestResultItemWithBool TestItemOfRepeatabilityWithCode
        {
            get
            {
                return new TestResultItemWithBool("BloodPressureReadingsRepeatability") { TestItemStatus = TestItemOfRepeatability };
            }
        }

        /// <summary>
        /// 重复性数据
        /// </summary>
        private ObservableCollection<BloodPressureSimulatorRepeatabilitySetPointData> _RepeatabilitySetPointData;

        /// <summary>
        /// 重复性数据
        /// </summary>
        public ObservableCollection<BloodPressureSimulatorRepeatabilitySetPointData> RepeatabilitySetPointData
        {
            get
            {
                return _RepeatabilitySetPointData;
            }
            set
            {
                SetPropertyValue(ref _RepeatabilitySetPointData, value, "RepeatabilitySetPointData");
            }
        }

        /// <summary>
        /// 重复性幅值的单位
        /// </summary>
        private string _RepeatabilityAmplitudeUnit;

        /// <summary>
        /// 重复性幅值的单位
        /// </summary>
        public string RepeatabilityAmplitudeUnit
        {
            // Holds either the profile's electrical signal amplitude unit or the device range
            // unit. InitilizeProfile makes that choice.
            get { return _RepeatabilityAmplitudeUnit; }
            set { SetPropertyValue(ref _RepeatabilityAmplitudeUnit, value, () => RepeatabilityAmplitudeUnit); }
        }

        /// <summary>
        /// 重复性允许误差
        /// </summary>
        private double _ToleranceOfRepeatability;

        /// <summary>
        /// 重复性允许误差 % 值
        /// </summary>
        public double ToleranceOfRepeatability
        {
            get { return _ToleranceOfRepeatability; }
            set
            {
                // A missing value shows as "/" rather than empty. A number is formatted by
                // GetBindingValue with 2 and a percent suffix, and it is stored only in that
                // branch.
                if (double.IsNaN(value))
                    ToleranceOfRepeatabilityStr = "/";
                else
                {
                    ToleranceOfRepeatabilityStr = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                    SetPropertyValue(ref _ToleranceOfRepeatability, value, () => ToleranceOfRepeatability);
                }
            }
        }

        /// <summary>
        /// 重复性允许误差字符串
        /// </summary>
        private string _ToleranceOfRepeatabilityStr;

        /// <summary>
        /// 重复性允许误差字符串
        /// </summary>
        public string ToleranceOfRepeatabilityStr
        {
            get { return _ToleranceOfRepeatabilityStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfRepeatabilityStr, value, () => ToleranceOfRepeatabilityStr);
            }
        }

        /// <summary>
        /// 重复性
        /// </summary>
        private double _MaxRepeatability;

        /// <summary>
        /// 最大重复性
        /// </summary>
        public double MaxRepeatability
        {
            // Set to NaN at the start of CalculateRepeatabilityItemResult, then to the largest
            // Variability among the repeatability points once all of them hold valid data.
            get { return _MaxRepeatability; }
            set
            {
                // NaN turns the display string into "/". Otherwise the text comes from the same
                // GetBindingValue call as the tolerance, so both strings read alike in the failure
                // message.
                if (double.IsNaN(value))
                    MaxRepeatabilityStr = "/";
                else
                {
                    MaxRepeatabilityStr = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                    SetPropertyValue(ref _MaxRepeatability, value, () => MaxRepeatability);
                }
            }
        }

        /// <summary>
        /// 重复性字符串
        /// </summary>
        private string _MaxRepeatabilityStr;

        /// <summary>
        /// 重复性字符串
        /// </summary>
        public string MaxRepeatabilityStr
        {
            get { return _MaxRepeatabilityStr; }
            set
            {
                SetPropertyValue(ref _MaxRepeatabilityStr, value, () => MaxRepeatabilityStr);
            }
        }
        #endregion

        #region 脉率误差结果

        /// <summary>
        /// 脉率误差检查结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfPulseRateError;

        /// <summary>
        /// 脉率误差检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfPulseRateError
        {
            get
            {
                return _TestItemOfPulseRateError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfPulseRateError, value, "TestItemOfPulseRateError", true);
            }
        }

        /// <summary>
        /// 脉率误差检查绑定结果代码
        /// </summary>
        public TestResultItemWithBool TestItemOfPulseRateErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("PulseRateError") { TestItemStatus = TestItemOfPulseRateError };
            }
        }

        /// <summary>
        /// 脉率误差数据
        /// </summary>
        private ObservableCollection<BloodPressureSimulatorPulseRateErrorSetPointData> _PulseRateErrorSetPointData;

        /// <summary>
        /// 脉率误差数据
        /// </summary>
        public ObservableCollection<BloodPressureSimulatorPulseRateErrorSetPointData> PulseRateErrorSetPointData
        {
            get
            {
                return _PulseRateErrorSetPointData;
            }
            set
            {
                SetPropertyValue(ref _PulseRateErrorSetPointData, value, "PulseRateErrorSetPointData");
            }
        }

        /// <summary>
        /// 最大脉率误差
        /// </summary>
        private double _MaxPulseRateError;

        /// <summary>
        /// 最大脉率误差
        /// </summary>
        public double MaxPulseRateError
        {
            // Set to NaN at the start of CalculatePulseRateErrorItemResult. It gets a number only
            // when some point fails, so after a run where every point passes, the string reads
            // "/".
            get { return _MaxPulseRateError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxPulseRateErrorStr = "/";
                }
                else
                {
                    // The value is rounded to UUTDecimalDigits and followed by the device range
                    // unit. This branch needs UUTInfo to be a BloodPressureSimulatorInfo.
                    BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
                    MaxPulseRateErrorStr = string.Format("{0}{1}", DecimalDigitsRound.Round(value, UUTDecimalDigits), t.Range.Unit.ToString());
                    SetPropertyValue(ref _MaxPulseRateError, value, () => MaxPulseRateError);
                }
            }
        }

        /// <summary>
        /// 最大脉率误差字符串
        /// </summary>
        private string _MaxPulseRateErrorStr;

        /// <summary>
        /// 最大脉率误差字符串
        /// </summary>
        public string MaxPulseRateErrorStr
        {
            get { return _MaxPulseRateErrorStr; }
            set { SetPropertyValue(ref _MaxPulseRateErrorStr, value, () => MaxPulseRateErrorStr); }
        }
        #endregion

        #region 气密性结果

        /// <summary>
        /// 气密性检查结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAirTightness;

        /// <summary>
        /// 气密性检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAirTightness
        {
            get
            {
                return _TestItemOfAirTightness;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAirTightness, value, "TestItemOfAirTightness", true);
            }
        }

        /// <summary>
        /// 气密性检查绑定结果代码
        /// </summary>
        public TestResultItemWithBool TestItemOfAirTightnessWithCode
        {
            get
            {
                // Rebuilt per read with the current status. It serves only as the argument to
                // GetCalItemSettingTxt in the air tightness failure message.
                return new TestResultItemWithBool("GasTightness") { TestItemStatus = TestItemOfAirTightness};
            }
        }
        /// <summary>
        /// 气密性开始压力值
        /// </summary>
        private string _InitialPressureValueOfAirTighness;

        /// <summary>
        /// 气密性开始压力值
        /// </summary>
        public string InitialPressureValueOfAirTighness
        {
            // The start pressure is kept as entered text. CalculateAirTightness parses it with
            // double.TryParse, and null or empty text counts as not entered.
            get { return _InitialPressureValueOfAirTighness; }
            set { SetPropertyValue(ref _InitialPressureValueOfAirTighness, value, () => InitialPressureValueOfAirTighness); }
        }

        /// <summary>
        /// 气密性结束压力值
        /// </summary>
        private string _EndPressureValueOfAirTighness;

        /// <summary>
        /// 气密性结束压力值
        /// </summary>
        public string EndPressureValueOfAirTighness
        {
            // The end pressure follows the same rule as the start value. A missing end value
            // leaves the item InCalibration.
            get { return _EndPressureValueOfAirTighness; }
            set { SetPropertyValue(ref _EndPressureValueOfAirTighness, value, () => EndPressureValueOfAirTighness); }
        }

        /// <summary>
        /// 气密性测试时长
        /// </summary>
        private double _AirTighnessTestDuration;

        /// <summary>
        /// 气密性测试时长
        /// </summary>
        public double AirTighnessTestDuration
        {
            // This duration is the divisor of the pressure change in CalculateAirTightness. The
            // resulting rate is labelled per minute ("/min").
            get { return _AirTighnessTestDuration; }
            set { SetPropertyValue(ref _AirTighnessTestDuration, value, () => AirTighnessTestDuration); }
        }

        /// <summary>
        /// 气密性值
        /// </summary>
        private double _AirTightnessValue;

        /// <summary>
        /// 气密性值
        /// </summary>
        public double AirTightnessValue
        {
            get { return _AirTightnessValue; }
            set
            {
                // UUTInfo is cast before the NaN check but used only for a real number. NaN shows
                // "/". Otherwise the rate is rounded to UUTDecimalDigits, then the range unit and
                // "/min" follow, so a rate of 1.5 in a kPa range reads "1.5kPa/min".
                BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
                if (double.IsNaN(value))
                {
                    AirTightnessStr = "/";
                }
                else
                {
                    AirTightnessStr = string.Format("{0}{1}{2}", DecimalDigitsRound.Round(value, UUTDecimalDigits), t.Range.Unit.ToString(), "/min");
                }
                SetPropertyValue(ref _AirTightnessValue, value, () => AirTightnessValue);
            }
        }

        /// <summary>
        /// Backing store for the rate text. It is written by the AirTightnessValue setter and by
        /// Clear through that setter.
        /// </summary>
        private string _AirTightnessStr;
        /// <summary>
        /// 气密性值字符串
        /// </summary>
        public string AirTightnessStr
        {
            get { return _AirTightnessStr; }
            set { SetPropertyValue(ref _AirTightnessStr, value, "AirTightnessStr"); }
        }

        /// <summary>
        /// 气密性允许误差
        /// </summary>
        private double _AirTightnessTolerance;//允许误差

        /// <summary>
        /// 气密性允许误差
        /// </summary>
        public double AirTightnessTolerance
        {
            get { return _AirTightnessTolerance; }
            set
            {
                // NaN shows "/". A number is turned into text through decimal rather than rounded
                // to device digits, so a limit of 0.5 reads "0.5", followed by the unit and
                // "/min".
                BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
                if (double.IsNaN(value))
                {
                    AirTightnessToleranceStr = "/";
                }
                else
                {
                    AirTightnessToleranceStr = string.Format("{0}{1}{2}", ((decimal)value).ToString(), t.Range.Unit.ToString(), "/min");
                }
                SetPropertyValue(ref _AirTightnessTolerance, value, () => AirTightnessTolerance);
            }
        }


        /// <summary>
        /// Backing store for the limit text that CalculateAirTightness puts into its failure
        /// message.
        /// </summary>
        private string _AirTightnessToleranceStr;
        /// <summary>
        /// 气密性允许误差字符串
        /// </summary>
        public string AirTightnessToleranceStr
        {
            get { return _AirTightnessToleranceStr; }
            set { SetPropertyValue(ref _AirTightnessToleranceStr, value, () => AirTightnessToleranceStr); }
        }

        /// <summary>
        /// 计算气密性结果
        /// </summary>
        /// <returns></returns>
        public string CalculateAirTightness()
        {
            // A skipped item still gets a pass. Both numbers go to NaN, so both strings show "/",
            // and IsAirTightnessPass becomes true, so SetIsCalibrationDataPass does not fail the
            // record over it.
            if (TestItemOfAirTightness == CalibrationRecordTestItemStatus.NotCalibration) //不做气密性 
            {
                AirTightnessValue = double.NaN;
                AirTightnessTolerance = double.NaN;
                IsAirTightnessPass = true;
                return string.Empty;
            }
            // All three inputs must be present, otherwise the item is left InCalibration. For
            // example, a start value of "150" with an empty end value gives InCalibration and an
            // empty message.
            bool validResult = false;
            // Duration defaults to 0 after Clear, not NaN, so a zero duration is also treated as
            // not entered.
            if (!String.IsNullOrEmpty(InitialPressureValueOfAirTighness) && !String.IsNullOrEmpty(EndPressureValueOfAirTighness) && !double.IsNaN(AirTighnessTestDuration) && AirTighnessTestDuration != 0)
                validResult = true;

            if (validResult)
            {
                BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
                // The limit is the magnitude of the configured GasTightness value, so a negative
                // entry behaves like a positive one. It is set before the comparison so both
                // strings exist when the failure message is formatted.
                AirTightnessTolerance = Math.Abs(t.BloodPressureSimulatorExtendInfo.GasTightness.Value);
                double endPressureValueOfAirTighness;
                double.TryParse(EndPressureValueOfAirTighness, out endPressureValueOfAirTighness);
                double initialPressureValueOfAirTighness;
                double.TryParse(InitialPressureValueOfAirTighness, out initialPressureValueOfAirTighness);
                // The rate is the absolute pressure change divided by the duration, for example
                // (150 - 147) / 2 = 1.5 per minute. Unparsable text reads as 0; a duration of 0
                // never reaches here.
                AirTightnessValue = Math.Abs((endPressureValueOfAirTighness - initialPressureValueOfAirTighness) / AirTighnessTestDuration);
                // The comparison includes the limit. With a limit of 2, a rate of 1.5 or exactly 2
                // passes, while 2.5 gives UnPass and a message built from the limit text, the rate
                // text and the item setting text.
                if (AirTightnessValue <= AirTightnessTolerance)
                {
                    IsAirTightnessPass = true;
                    TestItemOfAirTightness = CalibrationRecordTestItemStatus.Pass;
                    return string.Empty;
                }
                else
                {
                    IsAirTightnessPass = false;
                    TestItemOfAirTightness = CalibrationRecordTestItemStatus.UnPass;
                    return String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AIRTIGHTNESSUNQUALIFIED_WITHVALUETEXT"), AirTightnessToleranceStr,AirTightnessStr, GetCalItemSettingTxt(TestItemOfAirTightnessWithCode, true));
                }
            }
            else
            {
                // Incomplete input leaves IsAirTightnessPass unchanged, which is null after Clear.
                // SetIsCalibrationDataPass counts null as not passed.
                TestItemOfAirTightness = CalibrationRecordTestItemStatus.InCalibration;
                return String.Empty;
            }
        }
        #endregion

        #region 判定结果
        //定义每一个测试项目对于的判定结果属性IsXxxxPass,在进行测试时会设定，
        //定义整个测试数据是否合格--IsCalibrationDataPass属性
        /// <summary>
        /// 静态压力是否合格
        /// </summary>
        private bool _IsStaticPressureErrorPass = true;

        /// <summary>
        /// 静态压力是否合格
        /// </summary>
        public bool IsStaticPressureErrorPass
        {
            // Starts true. In this class it is written only by CalculateAllSetpointsError, and
            // only when the maximum reading error is a number.
            get { return _IsStaticPressureErrorPass; }
            set { SetPropertyValue(ref _IsStaticPressureErrorPass, value, "IsStaticPressureErrorPass"); }
        }

        /// <summary>
        /// 模拟血压范围是否合格
        /// </summary>
        private bool _IsSimulatedBloodPressureRangePass = true;

        /// <summary>
        /// 模拟血压范围是否合格
        /// </summary>
        public bool IsSimulatedBloodPressureRangePass
        {
            // Starts true. CalculateSimulateBloodPressureRangeItemResult sets it when every range
            // point has valid data; a null Passed counts as failed there.
            get { return _IsSimulatedBloodPressureRangePass; }
            set { SetPropertyValue(ref _IsSimulatedBloodPressureRangePass, value, () => IsSimulatedBloodPressureRangePass); }
        }

        /// <summary>
        /// 重复性是否合格
        /// </summary>
        private bool _IsRepeatabilityPass = true;

        /// <summary>
        /// 重复性是否合格
        /// </summary>
        public bool IsRepeatabilityPass
        {
            // Starts true. CalculateRepeatabilityItemResult sets it after it has computed every
            // point.
            get { return _IsRepeatabilityPass; }
            set { SetPropertyValue(ref _IsRepeatabilityPass, value, () => IsRepeatabilityPass); }
        }

        /// <summary>
        /// 脉率误差是否合格
        /// </summary>
        private bool _IsPulseRateErrorPass = true;

        /// <summary>
        /// 脉率误差是否合格
        /// </summary>
        public bool IsPulseRateErrorPass
        {
            // Starts true. CalculatePulseRateErrorItemResult sets it from the pulse rate points.
            get { return _IsPulseRateErrorPass; }
            set { SetPropertyValue(ref _IsPulseRateErrorPass, value, () => IsPulseRateErrorPass); }
        }

        /// <summary>
        /// 气密性是否合格
        /// </summary>
        private Nullable<bool> _IsAirTightnessPass;

        /// <summary>
        /// 气密性是否合格
        /// </summary>
        public Nullable<bool> IsAirTightnessPass
        {
            // Three states: null after Clear or after clearing the GasTightness item, and true or
            // false from CalculateAirTightness. A skipped item also sets it to true.
            get { return _IsAirTightnessPass; }
            set { SetPropertyValue(ref _IsAirTightnessPass, value, () => IsAirTightnessPass); }
        }

        /// <summary>
        /// 测试数据是否合格
        /// </summary>
        private bool _isCalibrationDataPass = true;

        /// <summary>
        /// 基于基础测试项目，数据是否合格
        /// </summary>
        public bool IsCalibrationDataPass
        {
            // Combines the five IsXxxPass flags in SetIsCalibrationDataPass. The appearance and
            // static range checks are not part of this flag.
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass"); }
        }

        /// <summary>
        /// 测试数据是否合格编码
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        /// <summary>
        /// 测试数据是否合格编码
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            // Moves to Pass or UnPass together with IsCalibrationDataPass, or to InCalibration
            // when the data is not valid. It starts as Unknown.
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true); }
        }

        /// <summary>
        /// 设置整个数据是否合格
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            // IsValidData in this class returns true, so the combined verdict is computed. All
            // five flags must hold, and a null air tightness flag counts as false: with every
            // other flag true and air tightness never calculated, the status is UnPass.
            if (IsValidData())//仅仅当新增数据合法时做此判定
            {
                IsCalibrationDataPass = IsStaticPressureErrorPass && IsSimulatedBloodPressureRangePass && IsRepeatabilityPass && IsPulseRateErrorPass && (IsAirTightnessPass.HasValue && IsAirTightnessPass.Value);
                if (IsCalibrationDataPass)
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Initialize returns at once while UUTInfo is null, so the collections stay null until
        /// Initialize runs again with device information.
        /// </summary>
        public JJF1626_2017_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// 完全参数
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="profile"></param>
        /// <param name="accuracy"></param>
        public JJF1626_2017_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            // The base constructor receives the device information, profile and accuracy settings
            // first. Initialize can then read UUTInfo and Profile.
            Initialize();
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override void Initialize()
        {
            // Without device information there is nothing to derive digits or units from, so no
            // state is touched.
            if (this.UUTInfo == null)
                return;
            // Clear runs first and resets the measured items to Unknown. InitilizeProfile then
            // moves static pressure back to InCalibration.
            Clear();
            BloodPressureSimulatorInfo simulatorUUT = this.UUTInfo as BloodPressureSimulatorInfo;
            // Reference values carry one decimal place more than the device. With UUTDecimalDigits
            // at 1, CalculateSingleSetPoint rounds reference values to 2 places and errors to 1
            // place.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(simulatorUUT.Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            // Must follow the line above, because the amplitude digits are derived from
            // UUTDecimalDigits.
            InitilizeRepeatabilityAmplitudeDigits(UUTDecimalDigits);
            // When the global setting is NUII, the simulator-specific setting is used. Any other
            // global value overrides it.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.NUII ? GlobalParam.Instance.BloodPressureSimulator.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            // Builds the per-point collections from the profile. It must come before the grouped
            // view, which needs PressureData.
            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// 初始化重复性幅值的有效小数位数
        /// </summary>
        /// <param name="digits">被测设备的小数位数</param>
        public void InitilizeRepeatabilityAmplitudeDigits(int digits)
        {
            // With no profile of this type, RepeatabilityAmplitudeDigits keeps its current value.
            // Without electrical signal amplitude, the repeatability amplitude is in device
            // pressure units and keeps the device digits.
            BloodPressureSimulatorCalibrationProfile profile = Profile as BloodPressureSimulatorCalibrationProfile;
            if (profile != null)
            {
                if (!profile.IsElectricalSignalAmplitude)
                {
                    RepeatabilityAmplitudeDigits = digits;
                }
                else
                {
                    BloodPressureSimulatorInfo simulatorUUT = this.UUTInfo as BloodPressureSimulatorInfo;
                    // The digits are shifted by roughly the order of magnitude between the
                    // pressure span and the amplitude span. Adding or removing places keeps a
                    // similar resolution after scaling from one unit to the other.
                    if (simulatorUUT != null && simulatorUUT.Range != null)
                    {
                        double pressureSpan = simulatorUUT.Range.GetSpan();
                        double amplitudeSpan = Math.Abs(profile.ElectricalSignalAmplitudeRangeUrv - profile.ElectricalSignalAmplitudeRangeLrv);
                        bool isPressureSpanLarger = pressureSpan > amplitudeSpan;
                        double ratio = isPressureSpanLarger ? pressureSpan / amplitudeSpan : amplitudeSpan / pressureSpan;
                        int ratioDigits = DecimalDigitsRound.GetIntegerPartDigits(ratio);
                        // A ratio below half the next power of ten counts one digit fewer. For
                        // spans of 300 and 5 the ratio is 60; if GetIntegerPartDigits gives 2, 60
                        // is not below 50, so 2 digits are added. A ratio of 40 would fall below
                        // 50 and add only 1.
                        if (ratio < Math.Pow(10d, ratioDigits) / 2d)
                        {
                            ratioDigits--;
                        }
                        // Places are added when the pressure span is the larger one and removed
                        // when the amplitude span is larger.
                        RepeatabilityAmplitudeDigits = isPressureSpanLarger ? digits + ratioDigits : digits - ratioDigits;
                    }
                }
            }
        }

        /// <summary>
        /// 根据校准方案初始化各测试项目的校准点数据
        /// </summary>
        /// <param name="isInitilizeRefValue">是否用设定点初始化标准值</param>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // The device information is read here but used only for the repeatability unit further
            // down. Returning early on a missing or foreign profile leaves the earlier collections
            // in place.
            BloodPressureSimulatorInfo simulatorUUT = this.UUTInfo as BloodPressureSimulatorInfo;
            if (Profile == null)
                return;
            BloodPressureSimulatorCalibrationProfile profile = Profile as BloodPressureSimulatorCalibrationProfile;
            if (profile == null)
                return;

            //静态压力示值误差
            SetPointResult = new ObservableCollection<BloodPressureSimulatorSetPointFinalResult>();
            PressureData = new ObservableCollection<RoundTripBloodPressureSimulatorSetPointData>();
            TestItemCalibrationPointSettings pressureSettings = profile.TestItemOfStaticPressureError;
            if (pressureSettings != null && pressureSettings.Points != null)
            {
                for (int i = 0; i < pressureSettings.Points.Count; i++)
                {
                    BloodPressureSimulatorSetPointFinalResult result = new BloodPressureSimulatorSetPointFinalResult(this);
                    // Builds one round-trip entry per cycle and one result per point. With 3
                    // points and 2 cycles, PressureData gets 6 entries with SequenceNumber
                    // 1,1,2,2,3,3 and CycleIndex 0,1, and SetPointResult gets 3. Zero cycles still
                    // adds the results.
                    for (int cycle = 0; cycle < pressureSettings.Cycles; cycle++)
                    {
                        RoundTripBloodPressureSimulatorSetPointData spData = new RoundTripBloodPressureSimulatorSetPointData();
                        spData.TestData = this;
                        spData.CycleIndex = cycle;
                        spData.SequenceNumber = i + 1;
                        spData.SetPoint = pressureSettings.Points[i].SetPoint;
                        // When requested, both directions start with the set point as their
                        // reference. The user then enters only device readings.
                        if (isInitilizeRefValue)
                        {
                            spData.AscRefValue = pressureSettings.Points[i].SetPoint;
                            spData.DescRefValue = pressureSettings.Points[i].SetPoint;
                        }
                        spData.CalibrationPoint = pressureSettings.Points[i];
                        PressureData.Add(spData);
                    }
                    result.SetPoint = pressureSettings.Points[i].SetPoint;
                    result.CalibrationPoint = pressureSettings.Points[i];
                    SetPointResult.Add(result);
                }
                SequencingService.SetCollectionSequence(SetPointResult);
            }
            // Static pressure is marked InCalibration even when the profile defines no static
            // points.
            TestItemOfStaticPressureError = CalibrationRecordTestItemStatus.InCalibration;

            //模拟血压范围
            RangeSetPointData = new ObservableCollection<BloodPressureSimulatorBloodRangeSetPointData>();
            TestItemCalibrationPointSettings rangeSettings = profile.TestItemOfSimulateBloodPressureRange;
            if (rangeSettings != null && rangeSettings.Points != null)
            {
                for (int i = 0; i < rangeSettings.Points.Count; i++)
                {
                    BloodPressureSimulatorBloodRangeSetPointData spData = new BloodPressureSimulatorBloodRangeSetPointData();
                    spData.TestData = this;
                    // Single-reading items use CycleIndex 1, while the static pressure entries
                    // count cycles from 0.
                    spData.CycleIndex = 1;
                    spData.SequenceNumber = i + 1;
                    spData.SetPoint = rangeSettings.Points[i].SetPoint;
                    spData.CalibrationPoint = rangeSettings.Points[i];
                    // A null Passed means not yet evaluated. The result calculations read it with
                    // GetValueOrDefault, so an unevaluated point counts as failed.
                    spData.Passed = null;
                    RangeSetPointData.Add(spData);
                }
            }

            //重复性
            RepeatabilityAmplitudeUnit = profile.IsElectricalSignalAmplitude ? profile.ElectricalSignalAmplitudeRangeUnit : simulatorUUT.Range.Unit.ToString();
            RepeatabilitySetPointData = new ObservableCollection<BloodPressureSimulatorRepeatabilitySetPointData>();
            TestItemCalibrationPointSettings repeatabilitySettings = profile.TestItemOfBloodRepeatability;
            if (repeatabilitySettings != null && repeatabilitySettings.Points != null)
            {
                for (int i = 0; i < repeatabilitySettings.Points.Count; i++)
                {
                    BloodPressureSimulatorRepeatabilitySetPointData spData = new BloodPressureSimulatorRepeatabilitySetPointData();
                    spData.TestData = this;
                    spData.CycleIndex = 1;
                    spData.SequenceNumber = i + 1;
                    spData.SetPoint = repeatabilitySettings.Points[i].SetPoint;
                    spData.CalibrationPoint = repeatabilitySettings.Points[i];
                    spData.Passed = null;
                    RepeatabilitySetPointData.Add(spData);
                }
            }

            //脉率误差
            PulseRateErrorSetPointData = new ObservableCollection<BloodPressureSimulatorPulseRateErrorSetPointData>();
            TestItemCalibrationPointSettings pulseRateSettings = profile.TestItemOfPulseRateError;
            if (pulseRateSettings != null && pulseRateSettings.Points != null)
            {
                for (int i = 0; i < pulseRateSettings.Points.Count; i++)
                {
                    BloodPressureSimulatorPulseRateErrorSetPointData spData = new BloodPressureSimulatorPulseRateErrorSetPointData();
                    spData.TestData = this;
                    spData.CycleIndex = 1;
                    spData.SequenceNumber = i + 1;
                    spData.SetPoint = pulseRateSettings.Points[i].SetPoint;
                    spData.CalibrationPoint = pulseRateSettings.Points[i];
                    spData.Passed = null;
                    PulseRateErrorSetPointData.Add(spData);
                }
            }
        }

        /// <summary>
        /// 初始化分组的校准数据
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            // Without pressure data there is nothing to group, and the view stays as it was.
            if (PressureData == null)
                return;
            // The entries are grouped by the property named "CycleNumber". The view wraps the
            // PressureData instance current at this call.
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        /// <summary>
        /// 初始化测试计时
        /// </summary>
        public override void InitializeTestTimer()
        {
            // Restarts the record timer. Per-point timers are reset only when the static pressure
            // item is shown, and the profile must be a BloodPressureSimulatorCalibrationProfile,
            // since the cast result is used directly.
            StartTestDate = DateTime.Now;
            FinishTestDate = null;
            BloodPressureSimulatorCalibrationProfile profile = Profile as BloodPressureSimulatorCalibrationProfile;
            if (profile.TestItemOfStaticPressureError.IsShowTestItem)
            {
                foreach (BloodPressureSimulatorSetPointFinalResult spData in SetPointResult)
                {
                    spData.StartTestDate = spData.FinishTestDate = null;
                    spData.TestElapsedTime = "";
                    if (spData.SetPointDataList != null)
                    {
                        foreach (RoundTripBloodPressureSimulatorSetPointData rspData in spData.SetPointDataList)
                        {
                            rspData.StartTestDate = rspData.FinishTestDate = null;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 测试项目状态来源列表
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // Each read builds a new snapshot list, so editing it changes no status. Calculate
                // and IsPass scan this list of all seven items to decide TestResult.
                return new List<CalibrationRecordTestItemStatus> 
                { 
                    TestItemOfAppearanceCheck, 
                    TestItemOfStaticRangeCheck, 
                    TestItemOfStaticPressureError, 
                    TestItemOfSimulateBloodPressureRange,
                    TestItemOfRepeatability, 
                    TestItemOfPulseRateError,
                    TestItemOfAirTightness 
                };
            }
        }

        /// <summary>
        /// 功能测试项目状态来源列表
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestFuncTestItemStatusList
        {
            get
            {
                // Subset of four items: appearance, static range, static pressure error and air
                // tightness. Each read builds a new list.
                return new List<CalibrationRecordTestItemStatus> 
                { 
                    TestItemOfAppearanceCheck, 
                    TestItemOfStaticRangeCheck, 
                    TestItemOfStaticPressureError,
                    TestItemOfAirTightness 
                };
            }
        }

        /// <summary>
        /// 控制项目状态来源列表
        /// </summary>
        public List<CalibrationRecordTestItemStatus> ControlFuncTestItemStatusList
        {
            get
            {
                // The other three items: simulated range, repeatability and pulse rate error.
                return new List<CalibrationRecordTestItemStatus> 
                { 
                    TestItemOfSimulateBloodPressureRange, 
                    TestItemOfRepeatability, 
                    TestItemOfPulseRateError
                };
            }
        }

        #region 目视项目状态来源列表
        /// <summary>
        /// 目视项目状态来源列表
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // Only the two manually judged checks, appearance and static range.
                return new List<CalibrationRecordTestItemStatus> 
                { 
                    TestItemOfAppearanceCheck, 
                    TestItemOfStaticRangeCheck
                };
            }
        }

        #endregion

        #region 校准项目点初始化
        /// <summary>
        /// 初始化校准项目设置
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Delegates with isNew false, so Pass or UnPass results loaded with a record survive
            // when the setting says InCalibration.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化校准项目设置
        /// </summary>
        /// <param name="isNew">是否是新建初始化</param>
        /// <param name="calItemsSetting">校准项目设置</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem calItem = null;

            //外观检查
            this.TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);

            //静态压力范围检查
            this.TestItemOfStaticRangeCheckWithCode.Initialize(calItemsSetting);

            #region 初始化校准项目，如果以后有新增加的校准项目，可以在此处自行添加

            #region 静态压力示值误差
            // Codes must match those in the result items and in ClearTestItemData. When no setting
            // carries the code, the item's status is left untouched.
            calItem = calItemsSetting.Where(p => p.Code == "StaticPressureIndicationError").FirstOrDefault();
            if (calItem != null)
            {
                // Example: a loaded record has Pass and the setting shows InCalibration. With
                // isNew false the Pass stays; with isNew true, or when the stored status is
                // Unknown or InCalibration, it becomes InCalibration.
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    //当占位代码是不校准，而画面上是不确定时是需要调用者进行校准。
                    //当占位代码是不校准，而画面上是不校准时实际是不做项目
                    //当占位代码是通过或者不通过项，而画面上是不确定时直接同步即可,不需要再校验
                    //当占位代码是不校准，而画面上是不确定时是需要调用者进行校准,但调用者如果是从文件加载进来新的，那么调用者的status也需要进行初始化（不确定），否则就会与占位代码无法匹配
                    if (isNew || (TestItemOfStaticPressureError != CalibrationRecordTestItemStatus.Pass && TestItemOfStaticPressureError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfStaticPressureError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Any other setting status, such as NotCalibration, is copied straight in and
                    // overrides whatever was stored.
                    TestItemOfStaticPressureError = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);//同步测试项目界面上的信息
                    // The status name replaces the number text, so the maximum error column shows
                    // the forced status instead of a value.
                    MaxIndicatingOfStaticPressureErrorStr = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID).ToString();//模拟血压传感器测试数据的静态压力示值误差字符串
                }
            }
            #endregion

            #region 模拟血压范围
            // Same rule for the simulated range item. No display string is written here.
            calItem = calItemsSetting.Where(p => p.Code == "SimulateBloodPressureRange").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || (TestItemOfSimulateBloodPressureRange != CalibrationRecordTestItemStatus.Pass && TestItemOfSimulateBloodPressureRange != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfSimulateBloodPressureRange = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfSimulateBloodPressureRange = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
            #endregion

            #region 重复性
            // Same rule for repeatability.
            calItem = calItemsSetting.Where(p => p.Code == "BloodPressureReadingsRepeatability").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || (TestItemOfRepeatability != CalibrationRecordTestItemStatus.Pass && TestItemOfRepeatability != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfRepeatability = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfRepeatability = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
            #endregion

            #region 脉率误差
            // Same rule for pulse rate error.
            calItem = calItemsSetting.Where(p => p.Code == "PulseRateError").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || (TestItemOfPulseRateError != CalibrationRecordTestItemStatus.Pass && TestItemOfPulseRateError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfPulseRateError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfPulseRateError = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
            #endregion

            #region 气密性
            // Same rule for air tightness. A copied NotCalibration makes CalculateAirTightness
            // report a pass with "/" values.
            calItem = calItemsSetting.Where(p => p.Code == "GasTightness").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || (TestItemOfAirTightness != CalibrationRecordTestItemStatus.Pass && TestItemOfAirTightness != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfAirTightness = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfAirTightness = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
            #endregion

            #endregion
        }
        #endregion

        #region 校准数据的赋值及处理

        #region 重写方法
        /// <summary>
        /// 导入其他校准项目数据
        /// </summary>
        /// <param name="testdata">测试数据</param>	
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                // Null input or another test data type imports nothing. Only the two manual checks
                // are taken.
                JJF1626_2017_TestData s = testdata as JJF1626_2017_TestData;
                if (s != null)
                {
                    //外观检查
                    TestItemOfAppearanceCheckWithCode = s.TestItemOfAppearanceCheckWithCode;
                    //静态压力范围检查
                    TestItemOfStaticRangeCheck = s.TestItemOfStaticRangeCheck;
                }
            }
        }

        /// <summary>
        /// 计算最大允许误差
        /// </summary>
        /// <returns></returns>
        public bool CalculateTolerance()
        {
            // Fails when UUTInfo is not simulator information. Calculate then stops before
            // touching any status.
            BloodPressureSimulatorInfo simulatorUUT = this.UUTInfo as BloodPressureSimulatorInfo;
            if (simulatorUUT == null)//判断被测设备是否为空
                return false;
            // The static pressure limit is the accuracy's FSPercent value as it stands. The setter
            // appends the range unit to its display string.
            ToleranceOfStaticPressure = simulatorUUT.Accuracy.FSPercent;//静态压力精度
            // The repeatability limit comes from the extended device information and is shown as a
            // percentage.
            ToleranceOfRepeatability = (double)simulatorUUT.BloodPressureSimulatorExtendInfo.RepetitiveTolerance.Value;//重复性

            return true;
        }

        /// <summary>
        /// 计算数据的静态压力最大允许误差
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            BloodPressureSimulatorInfo simulatorUUT = this.UUTInfo as BloodPressureSimulatorInfo;
            // A skipped or Unknown item gets NaN, which empties the limit string. Otherwise the
            // limit is the same FSPercent value CalculateTolerance uses.
            if (this.TestItemOfStaticPressureError != CalibrationRecordTestItemStatus.NotCalibration &&
                this.TestItemOfStaticPressureError != CalibrationRecordTestItemStatus.Unknown)
            {
                ToleranceOfStaticPressure = simulatorUUT.Accuracy.FSPercent;
            }
            else
            {
                ToleranceOfStaticPressure = double.NaN;
            }
        }
        #endregion

        #region 计算校准结果

        #region 计算所有校准点结果
        /// <summary>
        /// 计算所有校准点结果
        /// </summary>
        /// <returns></returns>
        public string CalculateAllSetpoints()
        {
            // The maximum is reset first, so invalid data leaves the maximum error string empty.
            StringBuilder sb = new StringBuilder();
            MaxIndicatingOfStaticPressureError = double.NaN;
            //先检查数据的合法性
            bool validData = false;
            // Data counts as valid only when there is at least one entry and every entry has a
            // back reference and passes its own ValidData. One blank reading keeps the whole item
            // InCalibration.
            if (PressureData != null)
                validData = PressureData.Count > 0 && PressureData.All(p =>
                {
                    return p.TestData != null && p.ValidData();
                });
            if (validData)
            {
                foreach (RoundTripBloodPressureSimulatorSetPointData p in PressureData)
                {
                    // The back reference is set again before each point calculates. This matters
                    // for entries that were created or loaded elsewhere.
                    p.TestData = this;
                    p.Calculate();
                }
                sb = CalculateAllSetpointsError();
            }
            else
            {
                // With incomplete data the item stays in calibration and the result message shows
                // "/". The method returns an empty string, so nothing is added to the failure
                // text.
                TestItemOfStaticPressureError = CalibrationRecordTestItemStatus.InCalibration;
                StaticPressureResultMessage = "/";
            }
            return sb.ToString();
        }

        /// <summary>
        /// 计算所有校准点误差
        /// </summary>
        /// <returns></returns>
        public StringBuilder CalculateAllSetpointsError()
        {
            // Runs after every single-point calculation too, so each call rebuilds all results and
            // the item verdict from the current PressureData.
            CalculateToleranceOfPressureData();
            StringBuilder sb = new StringBuilder();

            BloodPressureSimulatorCalibrationProfile profile = this.Profile as BloodPressureSimulatorCalibrationProfile;
            TestItemCalibrationPointSettings spSettings = profile.TestItemOfStaticPressureError;

            foreach (CalibrationPointInfo point in spSettings.Points)
            {
                // Results are matched by the calibration point's SequenceNumber. A missing result
                // is created, and an existing one is cleared before reuse.
                BloodPressureSimulatorSetPointFinalResult result = SetPointResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == point.SequenceNumber);
                if (result == null)
                {
                    result = new BloodPressureSimulatorSetPointFinalResult(this);
                    result.SetPoint = point.SetPoint;
                    SetPointResult.Add(result);
                }
                else
                {
                    result.ClearResultData();
                }
                result.CalibrationPoint = point;
                result.SequenceNumber = point.SequenceNumber;
                // Gathers every cycle's round-trip entries for this point. When there are none,
                // SetPointDataList is left as it was before Calculate runs.
                var list = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber);//计算获取每一个校准点对应的正反行程数据
                if (list != null && list.Count() > 0)
                {
                    result.SetPointDataList = new ObservableCollection<RoundTripBloodPressureSimulatorSetPointData>(list);
                }
                result.Calculate();
            }
            Profile.RoundSetPoint(SetPointResult.Select(t => t.CalibrationPoint), this);

            // A skipped or Unknown item is recalculated point by point, but gets no verdict,
            // maximum or message.
            if (this.TestItemOfStaticPressureError != CalibrationRecordTestItemStatus.NotCalibration &&
                this.TestItemOfStaticPressureError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Takes the largest-magnitude error across the per-point results. Its display
                // string then feeds the failure message below.
                var values = SetPointResult.Select(t => t.MaxReadingError).ToList();
                MaxIndicatingOfStaticPressureError = PressureDataCalculator.GetAbsMaxValue(values.ToList());

                // The verdict is judged per entry against that entry's own limit. With a limit of
                // 0.5, errors of 0.2 and -0.6 give UnPass because |-0.6| > 0.5; errors equal to
                // the limit pass.
                bool isProfileSinglePointPass = PressureData.All(spData =>
                {
                    return Math.Abs(spData.ReadingError) <= spData.ToleranceOfReading;
                });
                if (isProfileSinglePointPass)//判定校准结果
                {
                    TestItemOfStaticPressureError = CalibrationRecordTestItemStatus.Pass;
                    StaticPressureResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfStaticPressureError = CalibrationRecordTestItemStatus.UnPass;
                    // The message pairs the limit string with the maximum error string. A matching
                    // failure line goes into the returned builder.
                    StaticPressureResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfStaticPressureStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxIndicatingOfStaticPressureErrorStr;
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"), ToleranceOfStaticPressureStr, MaxIndicatingOfStaticPressureErrorStr, GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
                }

                //判定校准结果
                if (!double.IsNaN(MaxIndicatingOfStaticPressureError))
                    IsStaticPressureErrorPass = Math.Abs(MaxIndicatingOfStaticPressureError) <= ToleranceOfStaticPressure;
            }
            return sb;
        }
        #endregion

        #region 范围检查
        /// <summary>
        /// 计算模拟血压范围测试项目结果
        /// </summary>
        public void CalculateSimulateBloodPressureRangeItemResult(StringBuilder NoPassContentStringBuilder)
        {
            // Unknown is skipped as well as NotCalibration, so an item never synced from settings
            // keeps Unknown and later makes TestResult UnPass.
            if (this.TestItemOfSimulateBloodPressureRange == CalibrationRecordTestItemStatus.NotCalibration || this.TestItemOfSimulateBloodPressureRange == CalibrationRecordTestItemStatus.Unknown)
                return;
            bool validData = false;
            if (this.RangeSetPointData != null)
                validData = this.RangeSetPointData.Count > 0 && this.RangeSetPointData.All(spData =>
                {
                    return spData.ValidData();
                });
            if (validData)
            {
                foreach (BloodPressureSimulatorBloodRangeSetPointData spData in RangeSetPointData)
                {
                    spData.Calculate();
                }

                // A point whose Passed stays null after Calculate counts as failed.
                bool isAllSetPointPass = RangeSetPointData.All(a => a.Passed.GetValueOrDefault());
                IsSimulatedBloodPressureRangePass = isAllSetPointPass;
                if (isAllSetPointPass)
                {
                    this.TestItemOfSimulateBloodPressureRange = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    this.TestItemOfSimulateBloodPressureRange = CalibrationRecordTestItemStatus.UnPass;
                    var aTimeOutOfSpecifyRange = string.Empty;
                    foreach (BloodPressureSimulatorBloodRangeSetPointData spData in RangeSetPointData)
                    {
                        SimulateBloodPressureCalbrationPointInfo point = spData.CalibrationPoint as SimulateBloodPressureCalbrationPointInfo;
                        // Only points with Passed exactly false are listed, so a null point fails
                        // the item without appearing in the text. Points of another calibration
                        // point type are also left out.
                        if (point != null && spData.Passed==false)
                        {
                            // Each failed point adds a bracketed block giving its set point's
                            // systolic and diastolic pressure with the point's unit, and its pulse
                            // rate with the per-minute label.
                            aTimeOutOfSpecifyRange+= string.Format("【{5}——{6}：{0}{3} {7}：{1}{3} {8}：{2}{4}】", point.BindingSystolicPressure, point.BindingDiastolicPressure, point.BindingPulseRate, point.Unit, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN"),
                                 LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SYSTOLICPRESSURE"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIASTOLICPRESSURE"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSERATE_NIBP"));
                        }
                    }
                    // One line per failing run: the item name, the setting text, all failed point
                    // blocks, then the range error note.
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1} {2}{3}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP") , GetCalItemSettingTxt(TestItemOfSimulateBloodPressureRangeWithCode, true),aTimeOutOfSpecifyRange,LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SIMULATE_RANGE_ERROR")));
                }
            }
            else
            {
                // Incomplete data resets the item to InCalibration and clears every point's
                // earlier result, so stale pass marks do not remain.
                this.TestItemOfSimulateBloodPressureRange = CalibrationRecordTestItemStatus.InCalibration;
                if (RangeSetPointData != null)
                {
                    foreach (BloodPressureSimulatorBloodRangeSetPointData spData in RangeSetPointData)
                    {
                        spData.ClearTestResult();
                    }
                }
            }
        }
        #endregion

        #region 重复性
        /// <summary>
        /// 计算重复性测试项目结果
        /// </summary>
        public void CalculateRepeatabilityItemResult(StringBuilder NoPassContentStringBuilder)
        {
            // The Unknown or NotCalibration skip works as for the range item. The maximum is reset
            // only once the item is actually evaluated.
            if (this.TestItemOfRepeatability == CalibrationRecordTestItemStatus.NotCalibration || this.TestItemOfRepeatability == CalibrationRecordTestItemStatus.Unknown)
                return;
            MaxRepeatability = double.NaN;
            bool validData = false;
            if (this.RepeatabilitySetPointData != null)
                validData = this.RepeatabilitySetPointData.Count > 0 && this.RepeatabilitySetPointData.All(data =>
                {
                    return data.ValidData();
                });
            if (validData)
            {
                foreach (BloodPressureSimulatorRepeatabilitySetPointData spData in RepeatabilitySetPointData)
                {
                    spData.Calculate();
                }
                // The shown maximum is the largest Variability of any point. The verdict still
                // comes from each point's own Passed.
                MaxRepeatability = RepeatabilitySetPointData.Max(a => a.Variability);
                bool isAllSetPointPass = RepeatabilitySetPointData.All(a => a.Passed.GetValueOrDefault());
                IsRepeatabilityPass = isAllSetPointPass;
                if (isAllSetPointPass)
                {
                    this.TestItemOfRepeatability = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    this.TestItemOfRepeatability = CalibrationRecordTestItemStatus.UnPass;
                    // The failure line gives the percentage limit string and the maximum
                    // repeatability string side by side.
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1} {2} : {3}    ; {4} : {5}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP"), GetCalItemSettingTxt(TestItemOfRepeatabilityWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), ToleranceOfRepeatabilityStr, LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"), MaxRepeatabilityStr));
                }
            }
            else
            {
                this.TestItemOfRepeatability = CalibrationRecordTestItemStatus.InCalibration;
                if (RepeatabilitySetPointData != null)
                {
                    foreach (BloodPressureSimulatorRepeatabilitySetPointData spData in RepeatabilitySetPointData)
                    {
                        spData.ClearTestResult();
                    }
                }
            }
        }
        #endregion

        #region 脉率误差
        /// <summary>
        /// 计算脉率误差测试项目结果
        /// </summary>

        public void CalculatePulseRateErrorItemResult(StringBuilder NoPassContentStringBuilder)
        {
            // Same skip rule as the other measured items. NaN first turns the maximum string into
            // "/".
            if (this.TestItemOfPulseRateError == CalibrationRecordTestItemStatus.NotCalibration || this.TestItemOfPulseRateError == CalibrationRecordTestItemStatus.Unknown)
                return;
            MaxPulseRateError = double.NaN;
            bool validData = false;
            // Requires at least one point and valid data on all of them, as with the other
            // single-reading items.
            if (this.PulseRateErrorSetPointData != null)
                validData = this.PulseRateErrorSetPointData.Count > 0 && this.PulseRateErrorSetPointData.All(spData =>
                {
                    return spData.ValidData();
                });
            if (validData)
            {
                foreach (BloodPressureSimulatorPulseRateErrorSetPointData spData in PulseRateErrorSetPointData)
                {
                    spData.Calculate();
                }

                bool isAllPassed = this.PulseRateErrorSetPointData.All(a => a.Passed.GetValueOrDefault());
                IsPulseRateErrorPass = isAllPassed;
                if (isAllPassed)
                {
                    this.TestItemOfPulseRateError = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
                    // Picks the point with the largest absolute pulse rate error; its signed error
                    // becomes the reported maximum. First cannot fail, because the data was
                    // checked to be non-empty.
                    var valuesOutOfRange = PulseRateErrorSetPointData.OrderByDescending(item => Math.Abs(item.PulseRateError)).First();
                    MaxPulseRateError = valuesOutOfRange.PulseRateError;
                    this.TestItemOfPulseRateError = CalibrationRecordTestItemStatus.UnPass;
                    // The limit text comes from that same worst point's PulseRateToleranceStr with
                    // the device range unit appended, so limit and value describe one point.
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1} {2} : {3}    ; {4} : {5}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP"), GetCalItemSettingTxt(TestItemOfPulseRateErrorWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), valuesOutOfRange.PulseRateToleranceStr+t.Range.Unit.ToString(), LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"), MaxPulseRateErrorStr));
                }
            }
            else
            {
                this.TestItemOfPulseRateError = CalibrationRecordTestItemStatus.InCalibration;
                if (PulseRateErrorSetPointData != null)
                {
                    foreach (BloodPressureSimulatorPulseRateErrorSetPointData spData in PulseRateErrorSetPointData)
                    {
                        spData.ClearTestResult();
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 根据代码定位控件数据进行初始化
        /// <summary>
        /// 清除所有测试数据
        /// </summary>
        public override void Clear()
        {
            // Resets the overall result to InCalibration and the five measured items to Unknown.
            // The appearance and static range statuses are not changed.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfStaticPressureError = TestItemOfSimulateBloodPressureRange = TestItemOfRepeatability = TestItemOfPulseRateError = TestItemOfAirTightness = CalibrationRecordTestItemStatus.Unknown;
            NoPassContent = string.Empty;
            // NaN through the setters already empties both strings; the next line sets them empty
            // directly as well.
            ToleranceOfStaticPressure = MaxIndicatingOfStaticPressureError = double.NaN;
            ToleranceOfStaticPressureStr = MaxIndicatingOfStaticPressureErrorStr = string.Empty;
            // Only the readings inside existing collections are cleared. The collections
            // themselves and their point layout stay.
            if (PressureData != null)
            {
                foreach (RoundTripBloodPressureSimulatorSetPointData spData in PressureData)
                {
                    spData.ClearTestData();
                }
            }
            if (SetPointResult != null)
            {
                foreach (BloodPressureSimulatorSetPointFinalResult spFinalResult in SetPointResult)
                {
                    spFinalResult.ClearTestData();
                }
            }
            if (RangeSetPointData != null)
            {
                foreach (BloodPressureSimulatorBloodRangeSetPointData spData in RangeSetPointData)
                {
                    spData.ClearTestData();
                }
            }
            if (RepeatabilitySetPointData != null)
            {
                foreach (BloodPressureSimulatorRepeatabilitySetPointData spData in RepeatabilitySetPointData)
                {
                    spData.ClearTestData();
                }
            }
            if (PulseRateErrorSetPointData != null)
            {
                foreach (BloodPressureSimulatorPulseRateErrorSetPointData spData in PulseRateErrorSetPointData)
                {
                    spData.ClearTestData();
                }
            }
            //清空气密性测试数据
            AirTightnessValue = AirTightnessTolerance = double.NaN;
            // The air tightness numbers go to NaN, so their strings show "/", and the text inputs
            // are emptied. IsAirTightnessPass returns to null, which counts as not passed until
            // the next calculation.
            InitialPressureValueOfAirTighness = EndPressureValueOfAirTighness = string.Empty;
            AirTighnessTestDuration = 0;
            IsAirTightnessPass = null;
        }

        /// <summary>
        /// 清除测试项数据
        /// </summary>
        /// <param name="testItemID">测试项ID</param>
        public void ClearTestItemData(string testItemID)
        {
            // Clears the readings of one item, chosen by the same codes the settings use. An
            // unknown code does nothing, and a null code throws at Equals. Item statuses are not
            // changed here.
            if (testItemID.Equals("StaticPressureIndicationError"))
            {
                if (PressureData != null)
                {
                    foreach (RoundTripBloodPressureSimulatorSetPointData spData in PressureData)
                    {
                        spData.ClearTestData();
                    }
                }
                if (SetPointResult != null)
                {
                    foreach (BloodPressureSimulatorSetPointFinalResult spFinalResult in SetPointResult)
                    {
                        spFinalResult.ClearTestData();
                    }
                }
                // Only static pressure clears a summary value here; the other items keep their
                // maximum strings until recalculated.
                MaxIndicatingOfStaticPressureError = double.NaN;
                MaxIndicatingOfStaticPressureErrorStr = "";
            }
            else if (testItemID.Equals("SimulateBloodPressureRange"))
            {
                if (RangeSetPointData != null)
                {
                    foreach (BloodPressureSimulatorBloodRangeSetPointData spData in RangeSetPointData)
                    {
                        spData.ClearTestData();
                    }
                }
            }
            else if (testItemID.Equals("BloodPressureReadingsRepeatability"))
            {
                if (RepeatabilitySetPointData != null)
                {
                    foreach (BloodPressureSimulatorRepeatabilitySetPointData spData in RepeatabilitySetPointData)
                    {
                        spData.ClearTestData();
                    }
                }
            }
            else if (testItemID.Equals("PulseRateError"))
            {
                if (PulseRateErrorSetPointData != null)
                {
                    foreach (BloodPressureSimulatorPulseRateErrorSetPointData spData in PulseRateErrorSetPointData)
                    {
                        spData.ClearTestData();
                    }
                }
            }
            else if (testItemID.Equals("GasTightness"))
            {
                //清空气密性测试数据
                AirTightnessValue = AirTightnessTolerance = double.NaN;
                // Same air tightness reset as in Clear.
                InitialPressureValueOfAirTighness = EndPressureValueOfAirTighness = string.Empty;
                AirTighnessTestDuration = 0;
                IsAirTightnessPass = null;
            }
        }
        #endregion

        #region 判断校准数据是否合法
        /// <summary>
        /// 判断数据是否合法
        /// </summary>
        public override bool IsValidData()
        {
            // Always valid at record level, so SetIsCalibrationDataPass always computes a Pass or
            // UnPass verdict.
            return true;
        }
        #endregion

        #region 计算结果
        /// <summary>
        /// 计算结果
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            StringBuilder NoPassContentStringBuilder = new StringBuilder();//用于记录未通过的项目
            // Resetting both values first means an early return leaves empty strings rather than
            // values from an earlier run.
            MaxIndicatingOfStaticPressureError = double.NaN;
            ToleranceOfStaticPressure = double.NaN;
            //计算最大允许误差
            if (!CalculateTolerance())
            {
                // Without simulator device information nothing is evaluated, and TestResult keeps
                // its previous value.
                return false;
            }


            #region 计算外观检查结果
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A failing manual check adds its localized line plus any additional note from the
                // bound item.
                if (!DoAppearanceCheck())
                {
                    NoPassContentStringBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }
            #endregion

            #region 计算静态压力范围检查结果
            if (TestItemOfStaticRangeCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoStaticRangeCheck())
                {
                    NoPassContentStringBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STATICPRESSURERANGE_WITHTEXT"), GetCalItemSettingTxt(TestItemOfStaticRangeCheckWithCode, true)) + TestItemOfStaticRangeCheckWithCode.AdditionalNote);
                }
            }
            #endregion

            #region 静态压力示值误差
            // The calculation methods skip Unknown items themselves, so an Unknown item stays
            // Unknown through this run.
            if (TestItemOfStaticPressureError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // CalculateAllSetpoints returns the failure lines, or an empty string when the
                // data is incomplete or passes.
                NoPassContentStringBuilder.Append(CalculateAllSetpoints());
            }
            #endregion

            #region 模拟血压范围
            if (TestItemOfSimulateBloodPressureRange != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateSimulateBloodPressureRangeItemResult(NoPassContentStringBuilder);
            }
            #endregion

            #region 重复性
            if (TestItemOfRepeatability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateRepeatabilityItemResult(NoPassContentStringBuilder);
            }
            #endregion

            #region 脉率误差
            if (TestItemOfPulseRateError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculatePulseRateErrorItemResult(NoPassContentStringBuilder);
            }
            #endregion

            #region 气密性
            if (TestItemOfAirTightness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A passing, incomplete or skipped result returns an empty string, which still
                // adds an empty line to the failure text.
                NoPassContentStringBuilder.AppendLine(CalculateAirTightness());
            }
            #endregion

            //设置是否合格
            SetIsCalibrationDataPass();
            //不通过项目内容
            NoPassContent = NoPassContentStringBuilder.ToString();

            //先判断是不是有项目是校准中的（因为之前校准是ok的，重新进入界面检查时只要有一个项目是校准中就必须终止判断），是的话可以直接返回
            var needCal = TestItemStatusList.Any(b => b == CalibrationRecordTestItemStatus.InCalibration);
            // Any item still InCalibration ends the run as InCalibration and returns false, even
            // when other items already failed. One incomplete repeatability point is enough.
            if (needCal)
            {
                TestResult = CalibrationRecordTestItemStatus.InCalibration;
                return false;
            }

            //如果项目都是通过或不校准的，那是校准OK的
            var isPass = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
            // Only Pass and NotCalibration count as passing, so UnPass or a leftover Unknown makes
            // TestResult UnPass.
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
        #endregion

        #region 指定校准项目点对数据进行赋值
        /// <summary>
        /// 对所有校准点的数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            // Asks each static pressure entry to assign its data. The other items' points are not
            // involved.
            if (PressureData != null)
            {
                foreach (RoundTripBloodPressureSimulatorSetPointData spData in PressureData)
                {
                    spData.AssignmentData();
                }
            }
        }

        /// <summary>
        /// 指定校准点的数据赋值
        /// </summary>
        /// <param name="spData"></param>
        public override void AssignmentData(SetPointDataBase spData)
        {
            // Only round-trip static pressure entries are handled; any other set-point type is
            // ignored.
            if (spData is RoundTripBloodPressureSimulatorSetPointData)
            {
                spData.AssignmentData();
            }
        }
        #endregion
        #endregion

        #region 模块属性界面的相关方法
        /// <summary>
        /// 获取不通过的项目
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            //判断测试结果是否合格
            bool hasUnPassItem = false;
            // Unlike Calculate, InCalibration and Unknown both count as not passed here. An
            // unfinished record therefore reports UnPass, never InCalibration.
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    hasUnPassItem = true;
                    break;
                }
            }
            TestResult = hasUnPassItem ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// 获取不通过项目的内容
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Returns the failure text from the last Calculate, or an empty string after Clear.
            return NoPassContent;
        }

        /// <summary>
        /// 用于数据映射
        /// </summary>
        public override void DataMapping()
        {
            // Points every set-point object, including those grouped under each per-point result,
            // back at this instance. Calculations read the record's limits and digits through that
            // link.
            if (PressureData != null)
            {
                foreach (RoundTripBloodPressureSimulatorSetPointData spData in PressureData)
                {
                    spData.TestData = this;
                }
            }
            if (SetPointResult != null)
            {
                foreach (BloodPressureSimulatorSetPointFinalResult spData in SetPointResult)
                {
                    spData.TestData = this;
                    foreach (RoundTripBloodPressureSimulatorSetPointData itemData in spData.SetPointDataList)
                    {
                        itemData.TestData = this;
                    }
                }
            }
            if (RangeSetPointData != null)
            {
                foreach (BloodPressureSimulatorBloodRangeSetPointData spData in RangeSetPointData)
                {
                    spData.TestData = this;
                }
            }
            if (RepeatabilitySetPointData != null)
            {
                foreach (BloodPressureSimulatorRepeatabilitySetPointData spData in RepeatabilitySetPointData)
                {
                    spData.TestData = this;
                }
            }
            if (PulseRateErrorSetPointData != null)
            {
                foreach (BloodPressureSimulatorPulseRateErrorSetPointData spData in PulseRateErrorSetPointData)
                {
                    spData.TestData = this;
                }
            }
        }
        #endregion

        #region 是否合并校准相关
        /// <summary>
        /// 获取单校准项目精度
        /// </summary>
        /// <param name="spData">测试数据点对象</param>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Every static pressure point shares the same limit, the device FSPercent, whatever
            // point is passed in. Without simulator information the limit is NaN.
            BloodPressureSimulatorInfo t = this.UUTInfo as BloodPressureSimulatorInfo;
            if (t == null) return double.NaN;
            else return (double)t.Accuracy.FSPercent;
        }

        /// <summary>
        /// 初始化校准项目中的校准点
        /// </summary>
        /// <param name="spData">测试数据点对象</param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Resets a static pressure entry to its blank state: every reading and error is NaN,
            // the strings are empty, and validity and pass flags are null.
            RoundTripBloodPressureSimulatorSetPointData dataTemp = spData as RoundTripBloodPressureSimulatorSetPointData;
            dataTemp.DescRefValue = dataTemp.AscRefValue = dataTemp.DescUUTValue = dataTemp.AscUUTValue = double.NaN;
            dataTemp.AscReadingError = dataTemp.DescReadingError = double.NaN;
            dataTemp.ToleranceOfReading = double.NaN;
            dataTemp.ReadingError = double.NaN;
            dataTemp.ToleranceOfReadingString = string.Empty;
            dataTemp.IsValidData = dataTemp.Passed = null;
        }


        /// <summary>
        /// 判断单个校准项目点数据是否合法
        /// </summary>
        /// <param name="spData">校准数据对象</param>
        /// <returns>是否合法</returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // A skipped static pressure item accepts any point.
            if (TestItemOfStaticPressureError == CalibrationRecordTestItemStatus.NotCalibration)
                return true; ;

            RoundTripBloodPressureSimulatorSetPointData cArg = spData as RoundTripBloodPressureSimulatorSetPointData;

            List<double> values = new List<double>();
            // The set point, both reference readings and both device readings must all be numbers.
            // Any NaN makes the point invalid, so a point with only the rising direction entered
            // is not yet valid.
            values.Add(cArg.CalibrationPoint.SetPoint);

            values.Add(cArg.AscRefValue);
            values.Add(cArg.AscUUTValue);

            values.Add(cArg.DescRefValue);
            values.Add(cArg.DescUUTValue);
            return !PressureDataCalculator.ContainNaN(values);
        }


        /// <summary>
        /// 计算单个校准项目点的结果
        /// </summary>
        /// <param name="spData">校准项目点数据</param>
        /// <returns>计算结果</returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // A skipped static pressure item reports success without computing anything.
            if (TestItemOfStaticPressureError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            RoundTripBloodPressureSimulatorSetPointData cArg = spData as RoundTripBloodPressureSimulatorSetPointData;
            // Rounding the limit to 8 places turns a computed 0.30000000000000004 into 0.3, so an
            // error of exactly 0.3 passes.
            cArg.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            cArg.ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(cArg.ToleranceOfReading, UUTDecimalDigits);

            List<bool> itemErrors = new List<bool>();
            #region 单行程，往返程判断
            // Under ONII the set point serves as the reference in both directions, and the entered
            // reference values are ignored.
            bool isExtraReferenceData = CalculationMethod == CalculationMethod.ONII;
            double ascPressureValue = isExtraReferenceData ? cArg.CalibrationPoint.SetPoint : cArg.AscRefValue;
            double descPressureValue = isExtraReferenceData ? cArg.CalibrationPoint.SetPoint : cArg.DescRefValue;
            // 计算结果
            cArg.AscReadingError = DecimalDigitsRound.RoundDouble((cArg.AscUUTValue) - DecimalDigitsRound.RoundDouble(ascPressureValue, ReferenceDecimalDigits), UUTDecimalDigits);
            cArg.DescReadingError = DecimalDigitsRound.RoundDouble((cArg.DescUUTValue) - DecimalDigitsRound.RoundDouble(descPressureValue, ReferenceDecimalDigits), UUTDecimalDigits);
            // The point's error is whichever direction has the larger magnitude, and that value
            // alone is compared with the limit.
            cArg.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { cArg.AscReadingError, cArg.DescReadingError });
            itemErrors.Add(Math.Abs(cArg.ReadingError) <= cArg.ToleranceOfReading);
            #endregion

            // The whole table is recomputed after this one point, so the item status and maximum
            // error stay current while points are entered one by one.
            CalculateAllSetpointsError();

            //在进行最后的判定之前，先再进行数据校验，判定是否数据项是需要测试的
            if (!ValidSingleSetPoint(spData))
            {
                // An incomplete point returns false with Passed left unchanged, even though its
                // errors were already written above.
                return false;
            }
            // The point passes only when its largest-magnitude error is within the limit.
            cArg.Passed = itemErrors.All(b => b);
            //结果返回
            return (bool)cArg.Passed;
        }
        #endregion
    }
}
