/*
 * Holds a sphygmomanometer verification record: several hand-judged items (appearance, zero error
 * and leakproofness, plus sensitivity or indicator smoothness depending on the UUT subtype) and a
 * reading-error test over the profile's pressure points. Initialize works out display digits and
 * the calculation method, then InitilizeProfile builds one SphygmomanometerSetPointFinalResult per
 * profile point, each owning Cycles round-trip rows that are also kept in the flat PressureData
 * list and in a view grouped by cycle. AssignmentData parses the entered strings,
 * CalculateSingleSetPoint judges one row, and Calculate runs every enabled item, collects failure
 * text into NoPassContent and sets TestResult. Each hand-judged item pairs a status flag with a
 * lazily created TestResultItemWithBool bound to it, and its Do method copies the item's status
 * back into the flag. The remaining overrides feed uncertainty evaluation and historical error
 * curves from the per-point results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.CommonResx;
using Cal2.Util;
using Cal2.Core;
using Cal2.Core.Services;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Metro;


using Cal2.Dongles.Client.Interfaces;
using Cal2.Device.Interfaces;

using Selbera.ExpressionCal;

using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.TestData
{
    #region --------------------- JJG 270-2008 ---------------------

    /// <summary>
    /// JJG 270-2008 计量检定记录 血压计/示值误差
    /// </summary>
    [Serializable]
    public class JJG270_2008_TestData : TestDataBase
    {
        #region -------------------- fields -------------------

        /// <summary>
        /// Each WithCode field is created lazily by its property getter and tied there to the
        /// matching status flag; null means that pairing has not been made yet.
        /// </summary>
        TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        TestResultItemWithBool _TestItemOfIndicatorSmothnessWithCode;
        TestResultItemWithBool _TestItemOfIsPassZeroErrorWithCode;
        ObservableCollection<RoundTripSphygmanometerSetPointData> _PressureData;
        /// <summary>
        /// NonSerialized, so after deserialisation this view is null until GroupedTestDataList is
        /// assigned again, as InitilizeProfile does.
        /// </summary>
        [NonSerialized]
        ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// One entry per profile point; each entry's SetPointDataList holds the same row objects
        /// that _PressureData lists in flat form.
        /// </summary>
        ObservableCollection<SphygmomanometerSetPointFinalResult> _SetPointResult;
        //子气压点示值误差判定
        string _MaxReadingErrorStr;
        /// <summary>
        /// Whole-record tolerance set from 0.5 kPa in CalculateAllSetpointsError; Clear and
        /// Calculate put it back to NaN.
        /// </summary>
        double _ToleranceOfReading;
        string _ToleranceOfReadingStr;
        TestResultItemWithBool _TestItemOfLeakproofnessWithCode;
        TestResultItemWithBool _TestItemOfSensitivityWithCode;
        #endregion

        #region ----------------- constructors ----------------
        /// <summary>
        /// If UUTInfo is null when Initialize runs, it returns at once, so an instance built this
        /// way has no point rows until it is initialised again.
        /// </summary>
        public JJG270_2008_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// Runs after the base constructor, so Initialize can read UUTInfo and Profile to derive
        /// digits and build the point rows.
        /// </summary>
        public JJG270_2008_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #endregion

        #region -------------------- methods ------------------

        /// <summary>
        /// 目测检查项标志
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// Flags that decide the overall verdict in Calculate and IsPass. For any other or missing
        /// subtype the list is empty, and both methods then report Pass, because All over an empty
        /// list is true and IsPass's loop finds nothing.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // Subtype 10080001 brings in sensitivity and 10080002 brings in indicator
                // smoothness; neither list holds both. Each access builds a new list from the
                // current flag values.
                if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == 10080001)
                {
                    return new List<CalibrationRecordTestItemStatus>() { 
                   TestItemOfAppearanceCheck  ,
                    TestItemOfIsPassZeroError ,
                    TestItemOfReadingError  ,
                    TestItemOfLeakproofness ,
                    TestItemOfSensitivity ,
                
                };
                }
                else if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == 10080002)
                {
                    return new List<CalibrationRecordTestItemStatus>() { 
                    TestItemOfAppearanceCheck  ,
                    TestItemOfIsPassZeroError ,
                    TestItemOfReadingError  ,
                    TestItemOfLeakproofness ,
                    TestItemOfIndicatorSmothness
                
                };
                }
                else return new List<CalibrationRecordTestItemStatus>();
            }
        }
        /// <summary>
        /// 需要人工评价的检测项
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            // Same per-subtype choice as TestItemStatusList minus the reading-error flag, which is
            // computed from point data rather than judged by hand.
            get
            {
                if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == 10080001)
                {
                    return new List<CalibrationRecordTestItemStatus>() { 
                   TestItemOfAppearanceCheck  ,
                    TestItemOfIsPassZeroError ,
                    TestItemOfLeakproofness ,
                    TestItemOfSensitivity , };
                }
                else if (this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == 10080002)
                {
                    return new List<CalibrationRecordTestItemStatus>() { 
                   TestItemOfAppearanceCheck  ,
                    TestItemOfIsPassZeroError ,
                    TestItemOfLeakproofness ,
                    TestItemOfIndicatorSmothness
                
                };
                }
                else return new List<CalibrationRecordTestItemStatus>();
            }
        }

        public string ReadingErrorResultMessage { get; set; }

        /// <summary>
        /// The base entry point always passes isNew as false.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }

        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The three items common to both subtypes always take their configuration from
            // calItemsSetting.
            this.TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            this.TestItemOfIsPassZeroErrorWithCode.Initialize(calItemsSetting);
            this.TestItemOfLeakproofnessWithCode.Initialize(calItemsSetting);
            // Sensitivity follows the settings only for subtype 10080001; UUTInfo is null-checked
            // here, unlike in the list properties.
            if (this.UUTInfo != null && this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == 10080001)
            {
                this.TestItemOfSensitivityWithCode.Initialize(calItemsSetting);
            }
            else
            {
                // A new CalibrationItem set to NeverCalibration is passed instead of
                // calItemsSetting, so the item is switched off whatever the settings say.
                CalibrationItem tempItem = new CalibrationItem() { SelectedStatus = CalibrationItemConfig.NeverCalibration };
                this.TestItemOfSensitivityWithCode.Initialize(tempItem);//如果不是水银的，则强制不校准灵敏性（无此项）
            }
            if (this.UUTInfo != null && this.UUTInfo.UUTType != null && this.UUTInfo.SubUUTType.UUTTypeID == 10080002)
            {
                // Indicator smoothness follows the settings only for subtype 10080002, mirroring
                // the sensitivity rule above.
                this.TestItemOfIndicatorSmothnessWithCode.Initialize(calItemsSetting);
            }
            else
            {
                CalibrationItem tempItem = new CalibrationItem() { SelectedStatus = CalibrationItemConfig.NeverCalibration };
                this.TestItemOfIndicatorSmothnessWithCode.Initialize(tempItem);//如果是水银的，则强制强制不校准指针移动平稳性（无此项）
            }
            // The reading-error test is never disabled here: it is reset to InCalibration and
            // IsCheckReadingError is turned on regardless of calItemsSetting.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.IsCheckReadingError = true;
        }

        /// <summary>
        /// Copies only the hand-judged item objects, and only when testdata is a
        /// JJG270_2008_TestData; null or another record type leaves this record unchanged. Point
        /// data and the reading-error result are not copied.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {

            if (testdata != null)
            {
                JJG270_2008_TestData data = testdata as JJG270_2008_TestData;
                if (data != null)
                {
                    // Assigning through the setters makes both records share the same item objects
                    // and reverse-binds each one to this record's status flag.
                    TestItemOfAppearanceCheckWithCode = data.TestItemOfAppearanceCheckWithCode;
                    TestItemOfIsPassZeroErrorWithCode = data.TestItemOfIsPassZeroErrorWithCode;
                    TestItemOfLeakproofnessWithCode = data.TestItemOfLeakproofnessWithCode;
                    TestItemOfSensitivityWithCode = data.TestItemOfSensitivityWithCode;
                    TestItemOfIndicatorSmothnessWithCode = data.TestItemOfIndicatorSmothnessWithCode;
                }
            }

        }
        /// <summary>
        /// NotCalibration in this flag makes Calculate skip the item, and TestItemStatusList then
        /// counts it as passing.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck, true);
            }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Created on first read with IsCheck on and IsPass taken from the current flag,
                // then linked to the flag through TestItemStatusBinding. The as-cast keeps the
                // stored value typed as TestResultItemWithBool.
                return _TestItemOfAppearanceCheckWithCode ?? (_TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                {
                    IsCheck = true,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck),
                }.TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // Rebinds only when SetPropertyValue returns true, so assigning the current object
                // again does not reverse-bind it a second time.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }
        /// <summary>
        /// 执行目测检查
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // An item marked NotCalibration counts as passed, and its flag is left as it is.
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {//未校准
                return true;
            }
            // Copies the verdict held on the item object back into the flag that
            // TestItemStatusList and IsPass read, then reports whether that verdict is Pass.
            TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 指针运动平稳性检查项标志
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// Only part of TestItemStatusList for subtype 10080002; for other subtypes
        /// InitialCalibrationItems switches the item off.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set => SetPropertyValue(ref _TestItemOfIndicatorSmothness, value, () => TestItemOfIndicatorSmothness, true);
        }

        public TestResultItemWithBool TestItemOfIndicatorSmothnessWithCode
        {
            // Same lazy create-and-bind pattern as the appearance item, keyed
            // "IndicatorSmothness".
            get => _TestItemOfIndicatorSmothnessWithCode ?? (_TestItemOfIndicatorSmothnessWithCode = new TestResultItemWithBool("IndicatorSmothness")
            {
                IsCheck = true,
                IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIndicatorSmothness),
            }.TestItemStatusBinding(() => TestItemOfIndicatorSmothness) as TestResultItemWithBool);
            set
            {
                if (SetPropertyValue(ref _TestItemOfIndicatorSmothnessWithCode, value, () => TestItemOfIndicatorSmothnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIndicatorSmothness);
                }
            }
        }

        /// <summary>
        /// 执行指针运动平稳性试验
        /// </summary>
        public bool DoIndicatorSmothness()
        {
            // NotCalibration counts as passed; otherwise the item's status is written back to the
            // flag and compared with Pass.
            if (this.TestItemOfIndicatorSmothness == CalibrationRecordTestItemStatus.NotCalibration)
            {//未校准
                return true;
            }
            TestItemOfIndicatorSmothness = TestItemOfIndicatorSmothnessWithCode.TestItemStatus;
            return TestItemOfIndicatorSmothnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }
        /// <summary>
        /// 零值误差判定结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 零值误差判定结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set
            {
                SetPropertyValue(ref _TestItemOfIsPassZeroError, value, () => TestItemOfIsPassZeroError, true);

            }
        }

        /// <summary>
        /// Lazily created item keyed "ZeroError", bound to TestItemOfIsPassZeroError in the same
        /// way as the other hand-judged items.
        /// </summary>
        public TestResultItemWithBool TestItemOfIsPassZeroErrorWithCode
        {
            get => _TestItemOfIsPassZeroErrorWithCode ?? (_TestItemOfIsPassZeroErrorWithCode = new TestResultItemWithBool("ZeroError")
            {
                IsCheck = true,
                IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIsPassZeroError),
            }.TestItemStatusBinding(() => TestItemOfIsPassZeroError) as TestResultItemWithBool);
            set
            {
                if (SetPropertyValue(ref _TestItemOfIsPassZeroErrorWithCode, value, () => TestItemOfIsPassZeroErrorWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIsPassZeroError);
                }
            }
        }
        /// <summary>
        /// 执行零值检查
        /// </summary>
        public bool DoIsPassZeroError()
        {
            // NotCalibration counts as passed; otherwise the verdict entered on the item replaces
            // the flag.
            if (this.TestItemOfIsPassZeroError == CalibrationRecordTestItemStatus.NotCalibration)
            {//未校准
                return true;
            }
            TestItemOfIsPassZeroError = TestItemOfIsPassZeroErrorWithCode.TestItemStatus;
            return TestItemOfIsPassZeroErrorWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Starts as Unknown and is set by Initialize. RBSSetPointMethod makes
        /// CalculateSingleSetPoint measure errors against the nominal set point instead of the
        /// reference reading.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.Unknown;

        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set
            {
                base.SetPropertyValue(ref _CalculationMethod, value, () => CalculationMethod);
            }
        }

        /// <summary>
        /// Turned on by InitialCalibrationItems. Calculate does not read it; it decides by
        /// TestItemOfReadingError instead.
        /// </summary>
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set
            {
                SetPropertyValue(ref _IsCheckReadingError, value, () => IsCheckReadingError);
            }
        }

        /// <summary>
        /// Written by CalculateAllSetpointsError only when a maximum error exists, and compares
        /// that error's magnitude with the whole-record tolerance.
        /// </summary>
        public bool _IsCheckReadingErrorPass = true;

        public bool IsCheckReadingErrorPass
        {
            get { return _IsCheckReadingErrorPass; }
            set
            {
                SetPropertyValue(ref _IsCheckReadingErrorPass, value, () => IsCheckReadingErrorPass);
            }
        }

        /// <summary>
        /// Starts as InCalibration, unlike the hand-judged flags that start as Pass, so an
        /// unfinished reading test blocks an overall Pass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set => SetPropertyValue(ref _TestItemOfReadingError, value, () => TestItemOfReadingError, true);
        }

        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // A new object is built on every read, carrying only the current status and not
                // bound to the flag; CalculateAllSetpointsError uses it just to get the item's
                // setting text.
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = TestItemOfReadingError
                };
            }
        }

        /// <summary>
        /// 全部检定点数据
        /// </summary>
        public ObservableCollection<RoundTripSphygmanometerSetPointData> PressureData
        {
            // Every cycle row of every point, in point order and then cycle order;
            // InitilizeProfile replaces the whole collection.
            get { return _PressureData; }
            set
            {
                SetPropertyValue(ref _PressureData, value, () => PressureData);
            }
        }

        /// <summary>
        /// Rows of PressureData grouped by CycleIndex, rebuilt by InitilizeProfile each time the
        /// rows are regenerated.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList);
            }
        }

        /// <summary>
        /// 子气压点数据结果
        /// </summary>
        public ObservableCollection<SphygmomanometerSetPointFinalResult> SetPointResult
        {
            // Per-point results, in profile order, that the reading-error verdict, uncertainty and
            // historical error methods work from.
            get { return _SetPointResult; }
            set
            {
                SetPropertyValue(ref _SetPointResult, value, () => SetPointResult);
            }
        }

        /// <summary>
        /// NaN means no reading-error result yet.
        /// </summary>
        private double _MaxReadingError = double.NaN;

        /// <summary>
        /// 测量误差
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // NaN shows as "/" and needs no UUTInfo, which lets Clear run before any range is
                // known.
                if (double.IsNaN(value))
                    this.MaxReadingErrorStr = "/";
                else
                {
                    // A number needs UUTInfo as a PressureGaugeInfo for the range unit; the text
                    // is signed and uses UUTDecimalDigits.
                    PressureGaugeInfo p = this.UUTInfo as PressureGaugeInfo;
                    this.MaxReadingErrorStr = GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, p.Range.Unit.ToString());
                }

                // The text is set before the number, so anything notified of MaxReadingError
                // already sees the matching string.
                SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError);
            }
        }

        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr);
            }
        }

        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                // NaN shows as an empty string, not the "/" that MaxReadingErrorStr uses.
                if (double.IsNaN(value))
                    ToleranceOfReadingStr = "";
                else
                {
                    PressureGaugeInfo p = this.UUTInfo as PressureGaugeInfo;
                    // Builds "±", the value padded to UUTDecimalDigits, and the range unit with no
                    // space between them.
                    ToleranceOfReadingStr = string.Format("±{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), p.Range.Unit.ToString());
                }

                SetPropertyValue(ref _ToleranceOfReading, value, () => ToleranceOfReading);
            }
        }

        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingStr, value, () => ToleranceOfReadingStr);
            }
        }
        /// <summary>
        /// 气密性检查项标志
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfLeakproofness = CalibrationRecordTestItemStatus.Pass;


        public CalibrationRecordTestItemStatus TestItemOfLeakproofness
        {
            get { return _TestItemOfLeakproofness; }
            set
            {
                SetPropertyValue(ref _TestItemOfLeakproofness, value, () => TestItemOfLeakproofness, true);

            }
        }

        public TestResultItemWithBool TestItemOfLeakproofnessWithCode
        {
            get => _TestItemOfLeakproofnessWithCode ?? (_TestItemOfLeakproofnessWithCode = new TestResultItemWithBool("Tightness")
            {
                IsCheck = true,
                IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfLeakproofness),
            }.TestItemStatusBinding(() => TestItemOfLeakproofness) as TestResultItemWithBool);
            set
            {
                if (SetPropertyValue(ref _TestItemOfLeakproofnessWithCode, value, () => TestItemOfLeakproofnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfLeakproofness);
                }
            }
        }
        /// <summary>
        /// 执行气密性试验
        /// </summary>
        public bool DoLeakproofness()
        {
            if (this.TestItemOfLeakproofness == CalibrationRecordTestItemStatus.NotCalibration)
            {//未校准
                return true;
            }
            TestItemOfLeakproofness = TestItemOfLeakproofnessWithCode.TestItemStatus;
            return TestItemOfLeakproofnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }
        /// <summary>
        /// 灵敏性判定
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSensitivity = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 灵敏性判定结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSensitivity
        {
            get { return _TestItemOfSensitivity; }
            set
            {
                SetPropertyValue(ref _TestItemOfSensitivity, value, () => TestItemOfSensitivity, true);

            }
        }

        public TestResultItemWithBool TestItemOfSensitivityWithCode
        {
            get => _TestItemOfSensitivityWithCode ?? (_TestItemOfSensitivityWithCode = new TestResultItemWithBool("Sensitivity")
            {
                IsCheck = true,
                IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfSensitivity),
            }.TestItemStatusBinding(() => TestItemOfSensitivity) as TestResultItemWithBool);
            set
            {
                if (SetPropertyValue(ref _TestItemOfSensitivityWithCode, value, () => TestItemOfSensitivityWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfSensitivity);
                }
            }
        }
        /// <summary>
        /// 执行灵敏性检查
        /// </summary>
        public bool DoSensitivity()
        {
            if (this.TestItemOfSensitivity == CalibrationRecordTestItemStatus.NotCalibration)
            {//未校准
                return true;
            }
            TestItemOfSensitivity = TestItemOfSensitivityWithCode.TestItemStatus;
            return TestItemOfSensitivityWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }
        /// <summary>
        /// 是否判定压力点示值误差
        /// </summary>
        private bool _IsCheckReadingError = false;


        #region 组合判定项

        /// <summary>
        /// Order matters: Clear resets old results, the digits are derived from resolution and
        /// accuracy, and only then does InitilizeProfile build rows that depend on them.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null) return;
            this.Clear();
            SphygmomanometerInfo uutinfo = this.UUTInfo as SphygmomanometerInfo;
            // Overwrites any EstimatedAccuracy already on the UUT with the global default every
            // time Initialize runs.
            uutinfo.EstimatedAccuracy = GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy;
            // Rounding the product to 7 places removes binary noise before the digits are counted:
            // 0.1 × 0.1 is 0.010000000000000002 as a double but becomes 0.01 here.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutinfo.Resolution * uutinfo.EstimatedAccuracy, 7));
            // Reference readings always carry one more decimal place than UUT readings.
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            // A global CalculationMethod other than Unknown overrides the
            // sphygmomanometer-specific default.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Unknown ? GlobalParam.Instance.Sphygmomanometer.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            InitilizeProfile();
        }

        /// <summary>
        /// 给电气压表选定测量规程，并根据测量规程给子气压点集合赋值
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue = true)
        {
            // Also resets the overall result and the reading-error status, since the rows built
            // below carry no readings.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            //压力示值误差-还原
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            // Both collections are replaced, not cleared, so views or handlers bound to the old
            // instances no longer see changes.
            SetPointResult = new ObservableCollection<SphygmomanometerSetPointFinalResult>();
            PressureData = new ObservableCollection<RoundTripSphygmanometerSetPointData>();
            if ((Profile != null) && (Profile.Points != null))
            {
                #region 生成子气压测试点数据集
                // For example, 3 profile points with Cycles 2 give 3 final results and 6 rows, and
                // each row is added to both its point's list and PressureData. With no profile or
                // no points, both collections stay empty.
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    SphygmomanometerSetPointFinalResult spdata = new SphygmomanometerSetPointFinalResult(this);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        RoundTripSphygmanometerSetPointData ptd = new RoundTripSphygmanometerSetPointData();
                        ptd.TestData = this;
                        // CycleIndex and SequenceNumber both start at 1; rows of the second point
                        // get SequenceNumber 2 and CycleIndex 1 and 2.
                        ptd.CycleIndex = j + 1;
                        ptd.SequenceNumber = i + 1;
                        ptd.SetPoint = Profile.Points[i].SetPoint;
                        ptd.CalibrationPoint = Profile.Points[i];
                        spdata.SetPointDataList.Add(ptd);
                        PressureData.Add(ptd);
                    }
                    spdata.SetPoint = Profile.Points[i].SetPoint;
                    spdata.CalibrationPoint = Profile.Points[i];
                    SetPointResult.Add(spdata);
                }
                //数据基准规范化
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);
                // Numbers the per-point results after the profile set points have been normalised
                // by RoundSetPoint.
                SequencingService.SetCollectionSequence(SetPointResult);
                #endregion
            }

            if (PressureData == null) return;
            // Grouped by the "CycleIndex" property name, so all first-cycle rows appear together,
            // then all second-cycle rows.
            this.GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleIndex");

        }

        /// <summary>
        /// Clears results but keeps the rows themselves, so the point structure and any linked
        /// views survive.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Passing NaN through the setters also resets the display strings, to "/" and to an
            // empty string respectively.
            MaxReadingError = double.NaN;//压力示值误差-最大误差
            ToleranceOfReading = double.NaN;//压力示值误差-容许误差
            if (SetPointResult != null)
            {
                // Both the per-point results and the flat rows are cleared; each null collection
                // is skipped.
                foreach (SphygmomanometerSetPointFinalResult item in this.SetPointResult)
                    item.ClearTestData();
            }
            //清理压力点
            if (PressureData != null)
            {
                foreach (var item in this.PressureData)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 判断数据是否有效
        /// </summary>
        public override bool IsValidData()
        {
            // A record with no point results is never valid.
            if (SetPointResult == null || SetPointResult.Count == 0) return false;
            // When GetIsVisualTestItemPass returns false, the data counts as valid without
            // checking any pressure point.
            if (!GetIsVisualTestItemPass())
                return true;
            foreach (SphygmomanometerSetPointFinalResult spdFinalRusult in SetPointResult)
            {
                // Otherwise every point needs at least one row, and every row must pass ValidData.
                if (spdFinalRusult.SetPointDataList == null || spdFinalRusult.SetPointDataList.Count == 0) return false;
                foreach (RoundTripSphygmanometerSetPointData spData in spdFinalRusult.SetPointDataList)
                {
                    if (!spData.ValidData())
                        return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 根据主页面输入的具体数据计算
        /// </summary>
        public override bool Calculate()
        {
            // Collects one localised line per failing item; the resulting text becomes
            // NoPassContent.
            StringBuilder failInfo = new StringBuilder();

            // Cleared first, so a run that leaves the reading test unfinished shows "/" and an
            // empty tolerance rather than stale values.
            this.MaxReadingError = double.NaN;
            this.ToleranceOfReading = double.NaN;
            if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {//目测检查
                // The failure line combines the localised message filled with the item's setting
                // text and the item's AdditionalNote. The same pattern repeats for each
                // hand-judged item below.
                if (!this.DoAppearanceCheck()) failInfo.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + this.TestItemOfAppearanceCheckWithCode.AdditionalNote);
            }
            if (this.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.NotCalibration)
            {//指针运动平稳性试验
                if (!this.DoIndicatorSmothness()) failInfo.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATORSMOTHNESSUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(TestItemOfIndicatorSmothnessWithCode, true)) + this.TestItemOfIndicatorSmothnessWithCode.AdditionalNote);
            }
            if (this.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.NotCalibration)
            {//零值误差
                if (!this.DoIsPassZeroError()) failInfo.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROERRORUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(TestItemOfIsPassZeroErrorWithCode, true)) + this.TestItemOfIsPassZeroErrorWithCode.AdditionalNote);
            }
            if (this.TestItemOfSensitivity != CalibrationRecordTestItemStatus.NotCalibration)
            {//水银型血压计灵敏性
                if (!this.DoSensitivity()) failInfo.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SENSITIVITYUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(TestItemOfSensitivityWithCode, true)) + this.TestItemOfSensitivityWithCode.AdditionalNote);
            }
            if (this.TestItemOfLeakproofness != CalibrationRecordTestItemStatus.NotCalibration)
            {//气密性
                if (!this.DoLeakproofness()) failInfo.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AIRTIGHTNESSUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(TestItemOfLeakproofnessWithCode, true)) + this.TestItemOfLeakproofnessWithCode.AdditionalNote);
            }
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Adds the reading-error failure text when all rows are complete; with incomplete
                // rows it adds nothing and leaves the item InCalibration.
                failInfo.Append(this.CalculateAllSetpoints());
            }
            NoPassContent = failInfo.ToString();
            // Only Pass and NotCalibration count as passing, so an InCalibration reading test
            // makes the whole record UnPass.
            bool isPass = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
            if (isPass) this.TestResult = CalibrationRecordTestItemStatus.Pass;
            else this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            return isPass;

        }
        /// <summary>
        /// 子压力点数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            // Fills in the default EstimatedAccuracy only when it is zero, unlike Initialize,
            // which always overwrites it. Then each row parses its own input.
            SphygmomanometerInfo uutinfo = this.UUTInfo as SphygmomanometerInfo;
            // UUTInfo must be a SphygmomanometerInfo here, or the cast yields null before the
            // accuracy is read.
            if (uutinfo.EstimatedAccuracy == 0d) uutinfo.EstimatedAccuracy = GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy;
            if (this.SetPointResult == null) return;
            foreach (SphygmomanometerSetPointFinalResult sd in this.SetPointResult)
            {
                foreach (RoundTripSphygmanometerSetPointData spData in sd.SetPointDataList)
                {
                    spData.AssignmentData();
                }
            }
        }
        /// <summary>
        /// Ignores rows that are not RoundTripSphygmanometerSetPointData.
        /// </summary>
        public override void AssignmentData(SetPointDataBase _spData)
        {
            if (_spData is RoundTripSphygmanometerSetPointData)
            {
                RoundTripSphygmanometerSetPointData spData = _spData as RoundTripSphygmanometerSetPointData;
                SphygmomanometerInfo uutinfo = this.UUTInfo as SphygmomanometerInfo;
                if (uutinfo.EstimatedAccuracy == 0d) uutinfo.EstimatedAccuracy = GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy;
                double referenceData = double.NaN;
                // double.TryParse follows the current culture. A string that does not parse,
                // including an empty one, sets the value to NaN, which later marks the row as
                // incomplete.
                if (double.TryParse(spData.RefValueString, out referenceData))
                {

                    // Reference readings are rounded to ReferenceDecimalDigits with RoundDouble45.
                    spData.RefValue = DecimalDigitsRound.RoundDouble45(referenceData, this.ReferenceDecimalDigits);

                }
                else
                {
                    spData.RefValue = double.NaN;
                }
                if (double.TryParse(spData.UUTValueString, out referenceData))
                {
                    // UUT readings are rounded according to the instrument's resolution and
                    // estimated accuracy, not to a fixed number of decimal places.
                    spData.UUTValue = DecimalDigitsRound.RoundDoubleDataByResolution(referenceData, uutinfo.Resolution, uutinfo.EstimatedAccuracy);
                }
                else
                {
                    spData.UUTValue = double.NaN;
                }

            }
        }

        /// <summary>
        /// 计算所有测试点的对应的误差(示值误差)
        /// </summary>
        public string CalculateAllSetpoints()
        {
            StringBuilder txt = new StringBuilder();
            // Every row of every point must be valid before any point is judged; an empty
            // PressureData also counts as unfinished.
            bool isAllSetPointFinish = PressureData.Count > 0 && PressureData.All(spData => spData.ValidData());
            // Unfinished data resets the reading test to InCalibration with a "/" message and
            // returns empty text, so Calculate adds no failure line.
            if (!isAllSetPointFinish)
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                this.ReadingErrorResultMessage = "/";
            }
            else
            {
                // Each point computes its own maximum error and pass state first, because
                // CalculateAllSetpointsError only combines those per-point results.
                foreach (SphygmomanometerSetPointFinalResult spData in this.SetPointResult)
                {
                    spData.Calculate();
                }
                //——————————————————————判定过程——————————————
                txt = CalculateAllSetpointsError();
            }
            string returnText = txt.ToString();
            return returnText;
        }


        public StringBuilder CalculateAllSetpointsError()
        {
            StringBuilder txt = new StringBuilder();
            // The tolerance is 0.5 kPa converted into the UUT range unit and rounded to
            // ReferenceDecimalDigits. Setting it also refreshes ToleranceOfReadingStr, which the
            // failure text below uses.
            PressureGaugeInfo UUTInfo = this.UUTInfo as PressureGaugeInfo;
            //计算整机示值允许误差
            ToleranceOfReading = DecimalDigitsRound.RoundDouble45(new Pressure(0.5, "kPa").ConvertTo(UUTInfo.Range.Unit).P, this.ReferenceDecimalDigits);
            // Normalises the per-point calibration set points in the same way InitilizeProfile did
            // for the rows.
            Profile.RoundSetPoint(SetPointResult.Select(t => t.CalibrationPoint), this);
            //----------------------------------------------数据基准规范化
            bool isOutOfRange0 = false;
            // Combines every point's MaxReadingError with PressureDataCalculator.GetAbsMaxValue;
            // setting the property also refreshes MaxReadingErrorStr for the message.
            this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(spdData => spdData.MaxReadingError).ToList(), ref isOutOfRange0);
            // The verdict comes from each point's own IsReadingErrorPass, not from comparing the
            // combined maximum with ToleranceOfReading.
            bool isReadingErrorPass = SetPointResult.All(spData => spData.IsReadingErrorPass);
            if (isReadingErrorPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                // The failure message shows tolerance and maximum-error text, so both properties
                // must be set above before this line runs.
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;
                txt.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"), ToleranceOfReadingStr, MaxReadingErrorStr, GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
            }
            // A separate check: the magnitude of the combined error against the whole-record
            // tolerance. When the maximum is NaN the previous value is kept.
            if (!double.IsNaN(this.MaxReadingError))
                IsCheckReadingErrorPass = Math.Abs(this.MaxReadingError) <= ToleranceOfReading;
            return txt;
        }
        #region 以下为接口函数
        /// <summary>
        /// 根据具体数据判定整个压力点是否通过
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Applies the same rule as Calculate: any flag other than Pass or NotCalibration makes
            // the record UnPass. Each read of TestItemStatusList rebuilds the list from the
            // current flags.
            bool isFalse = false;
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {

                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration
                    && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    isFalse = true;
                    break;
                }
            }
            TestResult = isFalse ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// Returns the text gathered by the last Calculate run; it is empty after Clear.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }
        #endregion
        /// <summary>
        /// 完成关系映射
        /// </summary>
        public override void DataMapping()
        {
            // Points every result and row back to this record, which they need to reach
            // record-level settings. Nothing happens when SetPointResult is null.
            if (SetPointResult != null)
            {
                foreach (SphygmomanometerSetPointFinalResult spfinalresult in this.SetPointResult)
                {
                    spfinalresult.TestData = this;
                    foreach (RoundTripSphygmanometerSetPointData spData in spfinalresult.SetPointDataList)
                        spData.TestData = this;
                }
            }
        }


        /// <summary>
        /// 判断单个检测点的数据输入是否有效（是否可以进行判定）
        /// </summary>
        /// <param name="spData">检测点数据</param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            List<double> dataList = new List<double>();
            // Uses an exact type match, so rows of a derived type add no values and nothing is
            // checked for them.
            if (spData.GetType() == typeof(RoundTripSphygmanometerSetPointData))
            {
                RoundTripSphygmanometerSetPointData data = spData as RoundTripSphygmanometerSetPointData;
                dataList.Add(data.CalibrationPoint.SetPoint);
                dataList.Add(data.RefValue);
                dataList.Add(data.UUTValue);
            }
            // The row counts as complete when its nominal set point, reference reading and UUT
            // reading are all non-NaN.
            return !PressureDataCalculator.ContainNaN(dataList);
        }
        /// <summary>
        /// 计算示值误差允许差
        /// </summary>
        /// <param name="spData">数据集</param>
        /// <returns>示值误差允许差</returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {

            // The tolerance comes from the UUT info and depends on both the nominal set point and
            // the reference reading.
            SphygmomanometerInfo uutinfo = this.UUTInfo as SphygmomanometerInfo;
            RoundTripSphygmanometerSetPointData data = spData as RoundTripSphygmanometerSetPointData;
            return uutinfo.GetTolerance(data.SetPoint, data.RefValue);

        }
        /// <summary>
        /// 初始化单个检测点
        /// </summary>
        /// <param name="spData">检测点数据</param>
        /// <returns></returns>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            RoundTripSphygmanometerSetPointData data = spData as RoundTripSphygmanometerSetPointData;
            // Passed and IsValidData set to null mean not yet judged, which is different from
            // false.
            data.IsValidData = data.Passed = null;
            data.RefValue = data.UUTValue = double.NaN;
            data.ToleranceOfReading = double.NaN;
            data.ToleranceOfReadingString = string.Empty;
            data.ReadingError = double.NaN;
        }
        /// <summary>
        /// 单点数据判定
        /// </summary>
        /// <param name="spData">检测点数据</param>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // When the reading test is off, every row counts as passing and nothing is computed.
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            PressureGaugeInfo UUTInfo = this.UUTInfo as PressureGaugeInfo;
            RoundTripSphygmanometerSetPointData data = spData as RoundTripSphygmanometerSetPointData;
            // Rounding to 8 places removes binary noise from the tolerance before it is displayed
            // with UUTDecimalDigits.
            data.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            data.ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(data.ToleranceOfReading, this.UUTDecimalDigits);
            // With RBSSetPointMethod the error is measured against the nominal set point;
            // otherwise against the entered reference reading.
            double referenceValue = (this.CalculationMethod == CalculationMethod.RBSSetPointMethod) ? data.CalibrationPoint.SetPoint : data.RefValue;
            //---- 高度差        
            PressureCalibrationProfile Profile = this.Profile as PressureCalibrationProfile;
            // With altitude correction disabled the correction is zero; otherwise the profile
            // computes it from the reference value and the range unit's name.
            if (!Profile.IsEnableAltitudeCorrection)
            {
                data.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0d, this.UUTDecimalDigits);
            }
            else
            {
                data.AltitudeCorrection = DecimalDigitsRound.RoundDouble(Profile.CalAltitudeDiffCorrectionValue(referenceValue, (this.UUTInfo as PressureGaugeInfo).Range.Unit.Name), this.UUTDecimalDigits);
            }
            data.AltitudeCorrectionString = DecimalDigitsRound.Round(data.AltitudeCorrection, this.UUTDecimalDigits);
            // The reference is rounded first, then the difference is rounded to UUT digits. For
            // example, with reference 13.274, UUT 13.4, ReferenceDecimalDigits 2 and
            // UUTDecimalDigits 1: 13.4 − 13.27 = 0.13, which rounds to about 0.1. A NaN input
            // makes the error NaN.
            data.ReadingError = DecimalDigitsRound.RoundDouble(data.UUTValue - DecimalDigitsRound.RoundDouble(referenceValue, ReferenceDecimalDigits), this.UUTDecimalDigits);
            data.ReadingError += data.AltitudeCorrection;
            // The one-element list passes the corrected error through the same GetAbsMaxValue step
            // used for the whole record.
            data.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { data.ReadingError });
            // The corrected UUT value is the nominal set point plus the error, rounded to UUT
            // digits.
            data.UUTCorrectionValue = DecimalDigitsRound.RoundDouble(data.ReadingError + data.SetPoint, this.UUTDecimalDigits);//增加修正值
            // Recomputes the whole-record tolerance, maximum error and reading verdict after every
            // single row, using whatever the other points currently hold.
            CalculateAllSetpointsError();
            // Passed is cleared first, so an incomplete row stays null (not judged) instead of
            // keeping an older verdict.
            data.Passed = null;
            if (!ValidSingleSetPoint(spData)) return false;
            data.Passed = data.IsPass;
            return data.IsPass;
        }

        #region 不确定度

        /// <summary>
        /// 获取示值误差的重复性数据集
        /// </summary>
        /// <param name="setpoint">校准点</param>
        /// <param name="setpointUnit">校准点单位</param>
        /// <param name="uncertaintyUnit">评定单位</param>
        /// <param name="setpointIndex">校准点索引</param>
        /// <param name="dataSourceTypeID">数据源类型标识</param>
        /// <returns>示值误差的重复性数据集</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> dataCollection = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Matches rows by exact double equality between the calibration point's set point and
            // the requested set point.
            var datas = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (datas == null)
            {
                setpoint = this.PressureData.FirstOrDefault().SetPoint;
                datas = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            }
            Unit uncertaintyUn = Unit.GetUnit(uncertaintyUnit);
            PressureGaugeInfo uutInfo = this.UUTInfo as PressureGaugeInfo;
            string uutRangeUnit = uutInfo.Range.Unit.ToString();

            // One group is built whose declared count is the profile's cycle count, whatever
            // number of rows actually matched.
            var calibrationNumber = this.Profile.Cycles; //校准次数
            SingleGroupRepeatabiletyData sData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, calibrationNumber, this.UUTDecimalDigits);
            sData.Datas = new ObservableCollection<SetPointDataValue>();
            // The data source picks UUT readings with UUT digits or reference readings with
            // reference digits, each converted from the range unit to the uncertainty unit. Any
            // other source yields an empty group.
            var dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            foreach (var d in datas)
            {
                if (dataSource == TypeAComponentDataSource.FromData)
                {
                    sData.Datas.Add(new SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = new Pressure(d.UUTValue, uutRangeUnit).ConvertTo(uncertaintyUn).P });
                }
                else if (dataSource == TypeAComponentDataSource.FromRefData)
                    sData.Datas.Add(new SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = new Pressure(d.RefValue, uutRangeUnit).ConvertTo(uncertaintyUn).P });
            }
            dataCollection.Add(sData);
            return dataCollection;
        }

        /// <summary>
        /// 获取不确定度的模型标识
        /// </summary>
        /// <param name="calibrationItemType">校准项类型</param>
        /// <param name="setpoint">校准点</param>
        /// <returns>不确定度模型标识</returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Ignores both arguments and returns the model ID of the first point, or null when
            // there are no points.
            return this.SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        /// <summary>
        /// 设置示值误差检查项目的不确定度
        /// </summary>
        /// <param name="uRecord">不确定度评定记录</param>  
        /// <param name="calibrationItemType">校准项类型</param>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange range = null;
            // A UUT range string that PressureRange cannot parse skips the whole update; a null
            // uRecord does nothing either.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out range))
                return;
            var setPointResults = this.SetPointResult;
            if (uRecord != null)
            {
                foreach (var item in setPointResults)
                {
                    // Each point takes the evaluation entry with exactly the same set point;
                    // points without a match keep their earlier uncertainty.
                    var sp = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (sp != null)
                    {
                        var u = new Pressure(sp.ExpandedUncertainty, sp.UncertaintyUnit);
                        // The expanded uncertainty is converted from the evaluation's unit into
                        // the UUT range unit and stored with its inclusion factor, along with the
                        // evaluation model ID.
                        item.Uncertainty = new SetPointUncertainty(u.ConvertTo(range.Unit), sp.InclusionFactor);
                        item.UncertaintyModelID = sp.EvaluationModel.ID;
                    }
                }
                // The UUT's displayed uncertainty comes from the point with the largest
                // uncertainty value; if no point has one, the UUT fields are left as they were.
                var result = setPointResults.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (result != null)
                {
                    this.UUTInfo.Uncertainty = result.UncertaintyString;
                    this.UUTInfo.EUncertainty = result.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// 获取不确定度评定输出的结果点
        /// </summary>
        /// <param name="calibrationItemType">校准项类型</param>
        /// <returns>不确定度评定输出的结果点</returns>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            var setPointResults = this.SetPointResult;
            // Returns the per-point results as the base type, or null when SetPointResult is null.
            return setPointResults?.Select(t => t as SetPointDataBase)?.ToList();
        }

        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="udics">不确定度集合</param>
        /// <param name="calibrationItemType">校准项类型</param>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Only keys that are SphygmomanometerSetPointFinalResult are applied; other keys are
            // ignored. A null or empty dictionary changes nothing.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var d in udics.Keys)
                {
                    var sppt = d as SphygmomanometerSetPointFinalResult;
                    if (sppt != null)
                    {
                        sppt.Uncertainty = udics[d];
                    }
                }
                // As in the other overload, the largest per-point uncertainty becomes the UUT's
                // displayed uncertainty.
                var result = this.SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                if (result != null)
                {
                    this.UUTInfo.Uncertainty = result.UncertaintyString;
                    this.UUTInfo.EUncertainty = result.EUncertaintyString;
                }
            }
        }
        #endregion
        /// <summary>
        /// 获取历史误差曲线数据
        /// </summary>
        /// <param name="record">校准记录</param>
        /// <returns>历史误差曲线数据</returns>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical curves are built from the per-point results, not from the individual
            // cycle rows.
            return GetHistoricalErrorDataInternal(record, this.SetPointResult);
        }

        /// <summary>
        /// 获取检定项通过情况
        /// </summary>
        /// <returns>检定项通过情况</returns>
        protected override List<TestItemType> GetTestItemType()
        {
            var r = base.GetTestItemType();
            // The reading-error curve type is added only when IsCalibration accepts the
            // reading-error status.
            if (IsCalibration(this.TestItemOfReadingError))
                r.Add(HistoricalError.TestItemType.STSS);
            return r;
        }

        /// <summary>
        /// Uses the point's maximum reading error and its percentage form. For any other type,
        /// double.NaN is returned through ErrorResult's conversion from double.
        /// </summary>
        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            var sbase = dataBase as SphygmomanometerSetPointFinalResult;
            if (sbase != null)
                return new ErrorResult(sbase.MaxReadingError, sbase.MaxReadingErrorPercent);
            else
                return double.NaN;
        }

        protected override MetrologyBase.Accuracy.ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, HistoricalError.TestItemType type)
        {
            var onePoint = dataBase as SphygmomanometerSetPointFinalResult;
            if (onePoint != null)
            {
                // Takes the tolerance from the point's first row, so the point needs at least one
                // row.
                var absError = onePoint.SetPointDataList.FirstOrDefault().GetTolerance();
                ToleranceValue toleranceValue = new ToleranceValue();
                // STSS and ZeroDeviation get a symmetric band of ±tolerance; Hysteresis,
                // Repeatability and TappingVariation get 0 to tolerance. Any other type returns
                // the ToleranceValue as constructed.
                switch (type)
                {
                    case HistoricalError.TestItemType.STSS:
                        toleranceValue.SetSingleToleranceValue(-absError, absError, 15);
                        break;
                    case HistoricalError.TestItemType.Hysteresis:
                        toleranceValue.SetSingleToleranceValue(0d, absError, 15);
                        break;
                    case HistoricalError.TestItemType.ZeroDeviation:
                        toleranceValue.SetSingleToleranceValue(-absError, absError, 15);
                        break;
                    case HistoricalError.TestItemType.Repeatability:
                        toleranceValue.SetSingleToleranceValue(0d, absError, 15);
                        break;
                    case HistoricalError.TestItemType.TappingVariation:
                        toleranceValue.SetSingleToleranceValue(0d, absError, 15);
                        break;
                }
                return toleranceValue;
            }
            else
                return null;
        }
        #endregion

        #region verdicts of the data program's items

        /// <summary>
        /// These verdict flags all default to Pass and raise change notifications by property-name
        /// string rather than by expression.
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
        private CalibrationRecordTestItemStatus _IsPassForthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the fourth appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassForthItem
        {
            get { return _IsPassForthItem; }
            set { SetPropertyValue(ref _IsPassForthItem, value, "IsPassForthItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassFifthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the fifth appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFifthItem
        {
            get { return _IsPassFifthItem; }
            set { SetPropertyValue(ref _IsPassFifthItem, value, "IsPassFifthItem"); }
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
        private CalibrationRecordTestItemStatus _IsPassSensitivityItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the sensitivity item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSensitivityItem
        {
            get { return _IsPassSensitivityItem; }
            set { SetPropertyValue(ref _IsPassSensitivityItem, value, "IsPassSensitivityItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassLeakproofnessItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the leakproofness item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassLeakproofnessItem
        {
            get { return _IsPassLeakproofnessItem; }
            set { SetPropertyValue(ref _IsPassLeakproofnessItem, value, "IsPassLeakproofnessItem"); }
        }
        #endregion
    }
    #endregion
}
