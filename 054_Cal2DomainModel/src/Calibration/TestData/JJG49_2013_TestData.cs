/*
 * Holds one precision pressure gauge calibration: pass statuses for three visual checks and four
 * data checks, the readings per set point and cycle in PressureData, and one aggregated entry per
 * profile point in PressureDataFinalResult. Initialize sizes those collections from the profile's
 * points times its cycles, and AssignmentData parses the typed strings into rounded numbers.
 * CalculateSingleSetPoint derives each entry's errors and tolerances, then reruns the object-wide
 * aggregation. Calculate runs the visual checks and then CalculateAllSetpoints, whose
 * CalculateAllSetpointsError fixes tolerances, maxima, statuses and failure text. UUTInfo must be
 * a PrecisionPressureGaugeInfo, and its gauge type switches results between range units and scale
 * values.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Linq.Expressions;
using NPOI.SS.Formula;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Utils.TestData;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Marked serializable; the WPF grouping view is the one field excluded below, so it has to be
    /// rebuilt with InitilizeGroupedTestDataList after the object is restored.
    /// </summary>
    [Serializable]
    public class JJG49_2013_TestData : TestDataBase
    {
        /// <summary>
        /// Runs Initialize with whatever UUTInfo the base leaves; when that is null, Initialize
        /// stops after Clear and PressureData stays unset until Initialize is called again.
        /// </summary>
        public JJG49_2013_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs after the base constructor has taken the gauge info, profile and
        /// accuracy grades, so it can read UUTInfo and Profile to set digit counts and build the
        /// set-point collections.
        /// </summary>
        public JJG49_2013_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #region 标准检定数据

        /// <summary>
        /// Visual items start as Pass, while the four data items start as InCalibration until their
        /// readings are evaluated.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;

        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Built once on first read: IsCheck is forced on, IsPass mirrors the current
                // status, and TestItemStatusBinding ties the item to TestItemOfAppearanceCheck;
                // later reads return the cached item.
                return _TestItemOfAppearanceCheckWithCode ??
                       (_TestItemOfAppearanceCheckWithCode =
                           new TestResultItemWithBool("AppearanceCheck")
                                 {
                                     IsCheck = true,
                                     IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck)
                                 }.TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // Only when SetPropertyValue returns true is the new item reverse-bound to
                // TestItemOfAppearanceCheck; ImportOtherItemTestData relies on this to attach an
                // item taken from another test data object.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, (() => TestItemOfAppearanceCheckWithCode)))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary>
        /// Returns true without touching anything when the item is NotCalibration. Otherwise it
        /// copies the item's status into TestItemOfAppearanceCheck and reports whether that status
        /// is Pass, so Calculate can add a failure line.
        /// </summary>
        public bool DoAppearanceCheck()
        {
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            // Copying the verdict back is what lets TestItemStatusList, and through it Calculate
            // and IsPass, see the choice made on the item.
            TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        private CalibrationRecordTestItemStatus _TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set
            {
                SetPropertyValue(ref _TestItemOfIsPassZeroError, value, "TestItemOfIsPassZeroError", true);
            }
        }

        private TestResultItemWithBool _TestItemOfIsPassZeroErrorWithCode;

        public TestResultItemWithBool TestItemOfIsPassZeroErrorWithCode
        {
            get
            {
                // Note is taken from ZeroErrorUnPassNote only when the item is first built; a
                // later change through the ZeroErrorUnPassNote setter does not reach an item that
                // already exists.
                return _TestItemOfIsPassZeroErrorWithCode ??
                       (_TestItemOfIsPassZeroErrorWithCode =
                           new TestResultItemWithBool("ZeroError")
                                 {
                                     IsCheck = true,
                                     IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIsPassZeroError),
                                     Note = ZeroErrorUnPassNote
                                 }.TestItemStatusBinding(() => TestItemOfIsPassZeroError) as TestResultItemWithBool);
            }
            set
            {
                // Same reverse-binding rule as the appearance item: it runs only when
                // SetPropertyValue returns true.
                if (SetPropertyValue(ref _TestItemOfIsPassZeroErrorWithCode, value, (() => TestItemOfIsPassZeroErrorWithCode)))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIsPassZeroError);
                }
            }
        }

        /// <summary>
        /// Same flow as DoAppearanceCheck: NotCalibration passes unchanged, otherwise the item's
        /// status is copied back and Pass is the only passing value.
        /// </summary>
        public bool DoIsPassZeroError()
        {
            if (TestItemOfIsPassZeroError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            TestItemOfIsPassZeroError = TestItemOfIsPassZeroErrorWithCode.TestItemStatus;
            return TestItemOfIsPassZeroErrorWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        private string _ZeroErrorUnPassNote;
        public string ZeroErrorUnPassNote
        {
            get { return _ZeroErrorUnPassNote; }
            set
            {
                SetPropertyValue(ref _ZeroErrorUnPassNote, value, (() => ZeroErrorUnPassNote));
            }
        }

        /// <summary>
        /// A new list on every read, holding all seven items in a fixed order. IsValidData counts
        /// NotCalibration in it, Calculate requires each entry to be Pass or NotCalibration, and
        /// IsPass scans it; an item left out of this list is ignored by all three.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                           {
                               TestItemOfAppearanceCheck,
                               TestItemOfIndicatorSmothness,
                               TestItemOfIsPassZeroError,
                               TestItemOfReadingError,
                               TestItemOfTappedChanges,
                               TestItemOfHysteresisError,
                               TestItemOfNonLinear
                           };
            }
        }

        /// <summary>
        /// Only the three visual checks, appearance, indicator smoothness and zero error, in the
        /// same order as TestItemStatusList.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                    {
                        TestItemOfAppearanceCheck,
                        TestItemOfIndicatorSmothness,
                        TestItemOfIsPassZeroError,
                    };
            }
        }

        /// <summary>
        /// Unknown until Initialize copies it from GlobalParam. In CalculateSingleSetPoint the
        /// value UsingDUTAscAndDescValue makes the nominal set point replace the measured reference
        /// values.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.Unknown;
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }

        /// <summary>
        /// TappedReadingError drops the not-tapped readings from averages, reading errors, spreads,
        /// non-linearity and repeatability data; TotalValue with a tapping profile lets the largest
        /// error among all four readings pick the UUT value at the maximum error.
        /// </summary>
        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedReadingError.Unknown;
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set { SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue"); }
        }

        /// <summary>
        /// The four IsCheck flags are copied into the matching data item only when that item is
        /// first built by its getter; changing a flag afterwards leaves an existing item unchanged.
        /// </summary>
        private bool _IsCheckReadingError = false;
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { SetPropertyValue(ref _IsCheckReadingError,value, "IsCheckReadingError"); }
        }

        private bool _IsCheckTappedError = true;
        public bool IsCheckTappedError
        {
            get { return _IsCheckTappedError; }
            set { SetPropertyValue(ref _IsCheckTappedError, value, "IsCheckTappedError"); }
        }

        private bool _IsCheckHysteresisError = false;
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError"); }
        }

        private bool _IsCheckNonLinear = false;
        public bool IsCheckNonLinear
        {
            get { return _IsCheckNonLinear; }
            set { SetPropertyValue(ref _IsCheckNonLinear, value, "IsCheckNonLinear"); }
        }

        /// <summary>
        /// These four flags are written at the end of CalculateAllSetpointsError and combined by
        /// SetIsCalibrationDataPass; they start true, so before any calculation their combination
        /// is true.
        /// </summary>
        private bool _IsReadingErrorPass = true;
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue(ref _IsReadingErrorPass, value, "IsReadingErrorPass"); }
        }

        private bool _IsTappedErrorPass = true;
        public bool IsTappedErrorPass
        {
            get { return _IsTappedErrorPass; }
            set { SetPropertyValue(ref _IsTappedErrorPass, value, "IsTappedErrorPass"); }
        }

        private bool _IsHysteresisErrorPass = true;
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass"); }
        }

        private bool _IsNonLinearErrorPass = true;
        public bool IsNonLinearErrorPass
        {
            get { return _IsNonLinearErrorPass; }
            set
            {
                SetPropertyValue(ref _IsNonLinearErrorPass, value, "IsNonLinearErrorPass");
                // Assigning this flag re-evaluates the combined verdict, even when the value is
                // unchanged; CalculateAllSetpointsError sets it last of the four, so the
                // combination is formed after all four are fresh.
                SetIsCalibrationDataPass();
            }
        }

        private bool _isCalibrationDataPass = true;
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass");
            }
        }

        /// <summary>
        /// Unknown after Clear, InCalibration while IsValidData fails, and Pass or UnPass once the
        /// data is complete.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get
            {
                return _isCalibrationDataPassStatus;
            }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }

        /// <summary>
        /// The four message strings hold "/" while readings are incomplete, the localized pass
        /// text, or "tolerance: x  max error: y" built from the display strings of the matching
        /// tolerance and maximum.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        public string HysteresisErrorResultMessage { get; set; }

        public string TappedChangesResultMessage { get; set; }

        public string NonLinearResultMessage { get; set; }

        #region methods

        /// <summary>
        /// When IsValidData succeeds, the verdict is the AND of the four summary flags: all true
        /// gives Pass, and a single false one, say IsTappedErrorPass, gives UnPass. When data is
        /// incomplete only the status becomes InCalibration and IsCalibrationDataPass keeps its
        /// previous value. IsValidData may also switch TestItemOfNonLinear to NotCalibration as a
        /// side effect.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            if (IsValidData())
            {
                IsCalibrationDataPass = IsHysteresisErrorPass && IsTappedErrorPass && IsReadingErrorPass && IsNonLinearErrorPass;
                if (IsCalibrationDataPass) IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        #endregion

        #region TestItems

        /// <summary>
        /// 准备校准项目。
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Forwards to the overload with isNew false.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Feeds the configured calibration item settings into each of the seven items; the reading
        /// error and tapped change items get an extra true argument. Reading any item here builds
        /// it if it did not exist yet.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            TestItemOfIndicatorSmothnessWithCode.Initialize(calItemsSetting);
            TestItemOfIsPassZeroErrorWithCode.Initialize(calItemsSetting);

            TestItemOfReadingErrorWithCode.Initialize(calItemsSetting, true);
            TestItemOfTappedChangesWithCode.Initialize(calItemsSetting, true);
            TestItemOfHysteresisErrorWithCode.Initialize(calItemsSetting);
            // UUTInfo must be a PrecisionPressureGaugeInfo here, since the as-cast gives null for
            // other types and the property read then throws. Only 300Box gauges take the
            // configured non-linearity setting.
            if ((UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                TestItemOfNonLinearWithCode.Initialize(calItemsSetting);
            }
            else
            {
                // Any other gauge type gets a standalone setting marked NeverCalibration, so
                // non-linearity cannot be selected for it.
                var initCalSetting = new CalibrationItem { SelectedStatus = CalibrationItemConfig.NeverCalibration };
                TestItemOfNonLinearWithCode.Initialize(initCalSetting);
            }
        }

        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                // Only another JJG49_2013_TestData is accepted; a null or different type leaves
                // this object unchanged.
                var precisionPressureTX51TestData = testdata as JJG49_2013_TestData;
                if (precisionPressureTX51TestData != null)
                {
                    // The three visual items are shared by reference, not copied, and go through
                    // the property setters so they are reverse-bound to this object's statuses;
                    // the data items and readings are not imported.
                    TestItemOfAppearanceCheckWithCode = precisionPressureTX51TestData.TestItemOfAppearanceCheckWithCode;
                    TestItemOfIndicatorSmothnessWithCode = precisionPressureTX51TestData.TestItemOfIndicatorSmothnessWithCode;
                    TestItemOfIsPassZeroErrorWithCode = precisionPressureTX51TestData.TestItemOfIsPassZeroErrorWithCode;
                }
            }
        }


        #endregion


        #region Pressure Data

        /// <summary>
        /// Starts as InCalibration and is reset to it by InitilizeProfile, and by
        /// CalculateAllSetpoints when readings are incomplete.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    // When reading error becomes NotCalibration, tapped changes and hysteresis are
                    // switched off too, since CalculateSingleSetPoint skips every per-point
                    // calculation while reading error is NotCalibration; switching reading error
                    // back on does not restore them.
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        private TestResultItemWithBool _TestItemOfReadingErrorWithCode;
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // Built once, with IsCheck from IsCheckReadingError at that moment. Unlike the
                // visual items, its setter does no reverse binding; CalculateAllSetpointsError
                // writes IsPass from the status after each evaluation.
                return _TestItemOfReadingErrorWithCode ??
                       (_TestItemOfReadingErrorWithCode =
                           new TestResultItemWithBool("ReadingError")
                           {
                               IsCheck = IsCheckReadingError,
                               IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfReadingError)
                           }.TestItemStatusBinding(() => TestItemOfReadingError) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfReadingErrorWithCode, value, () => TestItemOfReadingErrorWithCode);
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfTappedChanges
        {
            get
            {
                return _TestItemOfTappedChanges;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTappedChanges, value, "TestItemOfTappedChanges", true);
            }
        }

        private TestResultItemWithBool _TestItemOfTappedChangesWithCode;
        public TestResultItemWithBool TestItemOfTappedChangesWithCode
        {
            get
            {
                // Same lazy pattern as the reading error item, with IsCheck taken from
                // IsCheckTappedError, which defaults to true.
                return _TestItemOfTappedChangesWithCode ??
                       (_TestItemOfTappedChangesWithCode =
                           new TestResultItemWithBool("TappedChanges")
                           {
                               IsCheck = IsCheckTappedError,
                               IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfTappedChanges)
                           }.TestItemStatusBinding(() => TestItemOfTappedChanges) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTappedChangesWithCode, value, () => TestItemOfTappedChangesWithCode);
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        private TestResultItemWithBool _TestItemOfHysteresisErrorWithCode;
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                // Same lazy pattern, with IsCheck from IsCheckHysteresisError.
                return _TestItemOfHysteresisErrorWithCode ??
                       (_TestItemOfHysteresisErrorWithCode =
                           new TestResultItemWithBool("HysteresisError")
                           {
                               IsCheck = IsCheckHysteresisError,
                               IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfHysteresisError)
                           }.TestItemStatusBinding(() => TestItemOfHysteresisError) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisErrorWithCode, value, () => TestItemOfHysteresisErrorWithCode);
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfNonLinear = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfNonLinear
        {
            get
            {
                return _TestItemOfNonLinear;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfNonLinear, value, "TestItemOfNonLinear", true);
            }
        }

        private TestResultItemWithBool _TestItemOfNonLinearWithCode;
        public TestResultItemWithBool TestItemOfNonLinearWithCode
        {
            get
            {
                // Same lazy pattern, with IsCheck from IsCheckNonLinear; InitialCalibrationItems
                // decides whether non-linearity can be calibrated at all.
                return _TestItemOfNonLinearWithCode ??
                       (_TestItemOfNonLinearWithCode =
                           new TestResultItemWithBool("NonLinear")
                           {
                               IsCheck = IsCheckNonLinear,
                               IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfNonLinear)
                           }.TestItemStatusBinding(() => TestItemOfNonLinear) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfNonLinearWithCode, value, () => TestItemOfNonLinearWithCode);
            }
        }

        /// <summary>
        /// One entry per profile point per cycle, point-major: with three points and two cycles
        /// InitilizeProfile adds six entries with SequenceNumber 1,1,2,2,3,3 and CycleIndex
        /// 0,1,0,1,0,1. Most calculations select an entry set by SequenceNumber.
        /// </summary>
        private ObservableCollection<RoundTripDialPressureGaugeSetPointData> _PressureData;
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> PressureData
        {
            get { return _PressureData; }
            set { SetPropertyValue(ref _PressureData, value, "PressureData"); }
        }

        /// <summary>
        /// Excluded from serialization, so after deserialization it is null until
        /// InitilizeGroupedTestDataList runs.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        /// <summary>
        /// One aggregated entry per profile point, each listing its cycles' entries in
        /// SetPointDataList. The setter assigns the field directly and so raises no change
        /// notification, unlike the other properties.
        /// </summary>
        private ObservableCollection<PrecisionPressureGaugeSetPointFinalResult> _PressureDataFinalResult;
        public ObservableCollection<PrecisionPressureGaugeSetPointFinalResult> PressureDataFinalResult
        {
            get { return _PressureDataFinalResult; }
            set { _PressureDataFinalResult = value; }
        }

        private double _MaxReadingError = Double.NaN;
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // The symbol handler is disabled on every assignment; CalculateAllSetpointsError
                // turns it back on only when GetAbsMaxValue raises its flag.
                MaxReadingErrorSymbolHandler.IsAvailable = false;
                var info = UUTInfo as PrecisionPressureGaugeInfo;
                // NaN means not evaluated and shows as "/" in all three strings.
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorStrNoUnit = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    // For 300Box gauges the value is already in scale units: it gets the localized
                    // box suffix and a percentage of value / 300 × 100, so 1.5 gives 0.5 before
                    // RoundDecimalByPressureAccuracy. Other gauges show the range unit and a
                    // percentage of the span: 0.012 on a 0 to 10 range gives 0.12.
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                    {
                        MaxReadingErrorStrNoUnit = MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, ErrorDecimalDigits, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX"));
                        MaxReadingErrorPercentStr = RoundDecimalByPressureAccuracy(value / 300.0 * 100.0, info);
                    }
                    else
                    {
                        MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, ErrorDecimalDigits, info.Range.Unit.ToString());
                        MaxReadingErrorStrNoUnit = TestDataBase.GetBindingValueWithPlusSign(value, ErrorDecimalDigits, String.Empty);
                        MaxReadingErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(info.Range.Up.P - info.Range.Down.P) * 100.0, info);
                    }
                }
                // The display strings are rebuilt before the number is stored, so they refresh
                // even when the number itself is unchanged.
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }
        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }
        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                // Created on first read; when its Source is still null it is pointed at this
                // object and given the three reading error display strings, so an instance
                // assigned through the setter without a Source gets wired on its next read.
                if (_MaxReadingErrorSymbolHandler == null)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }
                if (_MaxReadingErrorSymbolHandler.Source == null)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStrNoUnit);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorPercentStr);
                }
                return _MaxReadingErrorSymbolHandler;
            }
            set { SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => MaxReadingErrorSymbolHandler); }
        }
        private string _MaxReadingErrorPercentStr;
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr"); }
        }
        private string _MaxReadingErrorStrNoUnit;
        public string MaxReadingErrorStrNoUnit
        {
            get { return _MaxReadingErrorStrNoUnit; }
            set { SetPropertyValue(ref _MaxReadingErrorStrNoUnit, value, "MaxReadingErrorStrNoUnit"); }
        }

        private double _MaxTappedChanges = Double.NaN;
        public double MaxTappedChanges
        {
            get { return _MaxTappedChanges; }
            set
            {
                // Same scheme as MaxReadingError, but formatted by GetBindingValue rather than the
                // plus-sign variant, and without touching the symbol handler.
                var info = UUTInfo as PrecisionPressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    MaxTappedChangesStr = "/";
                    MaxTappedChangesStrNoUnit = "/";
                    MaxTappedChangesPercentStr = "/";
                }
                else
                {
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                    {
                        MaxTappedChangesStrNoUnit = MaxTappedChangesStr = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX"));
                        MaxTappedChangesPercentStr = RoundDecimalByPressureAccuracy(value / 300.0 * 100.0, info);
                    }
                    else
                    {
                        MaxTappedChangesStr = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, info.Range.Unit.ToString());
                        MaxTappedChangesStrNoUnit = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, String.Empty);
                        MaxTappedChangesPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(info.Range.Up.P - info.Range.Down.P) * 100.0, info);
                    }
                }
                SetPropertyValue(ref _MaxTappedChanges, value, "MaxTappedChanges");
            }
        }
        private string _MaxTappedChangesStr;
        public string MaxTappedChangesStr
        {
            get { return _MaxTappedChangesStr; }
            set { SetPropertyValue(ref _MaxTappedChangesStr, value, "MaxTappedChangesStr"); }
        }
        private string _MaxTappedChangesPercentStr;
        public string MaxTappedChangesPercentStr
        {
            get { return _MaxTappedChangesPercentStr; }
            set { SetPropertyValue(ref _MaxTappedChangesPercentStr, value, "MaxTappedChangesPercentStr"); }
        }
        private string _MaxTappedChangesStrNoUnit;
        public string MaxTappedChangesStrNoUnit
        {
            get { return _MaxTappedChangesStrNoUnit; }
            set { SetPropertyValue(ref _MaxTappedChangesStrNoUnit, value, "MaxTappedChangesStrNoUnit"); }
        }

        private double _MaxHysteresisError = Double.NaN;
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                // Same scheme as MaxTappedChanges, applied to the hysteresis maximum.
                var info = UUTInfo as PrecisionPressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorStrNoUnit = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                    {
                        MaxHysteresisErrorStrNoUnit = MaxHysteresisErrorStr = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX"));
                        MaxHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / 300.0 * 100.0, info);
                    }
                    else
                    {
                        MaxHysteresisErrorStr = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, info.Range.Unit.ToString());
                        MaxHysteresisErrorStrNoUnit = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, String.Empty);
                        MaxHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(info.Range.Up.P - info.Range.Down.P) * 100.0, info);
                    }
                }
                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }
        private string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr"); }
        }
        private string _MaxHysteresisErrorPercentStr;
        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr"); }
        }
        private string _MaxHysteresisErrorStrNoUnit;
        public string MaxHysteresisErrorStrNoUnit
        {
            get { return _MaxHysteresisErrorStrNoUnit; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStrNoUnit, value, "MaxHysteresisErrorStrNoUnit"); }
        }

        private double _MaxNonLinearError = Double.NaN;
        public double MaxNonLinearError
        {
            get { return _MaxNonLinearError; }
            set
            {
                // Only the box-suffixed form is produced, matching CalculateAllSetpointsError,
                // which evaluates non-linearity only for 300Box gauges.
                if (Double.IsNaN(value)) MaxNonLinearErrorStr = "/";
                else MaxNonLinearErrorStr = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX"));
                SetPropertyValue(ref _MaxNonLinearError, value, "MaxNonLinearError");
            }
        }
        private string _MaxNonLinearErrorStr;
        public string MaxNonLinearErrorStr
        {
            get { return _MaxNonLinearErrorStr; }
            set { SetPropertyValue(ref _MaxNonLinearErrorStr, value, "MaxNonLinearErrorStr"); }
        }

        /// <summary>
        /// 检定结果：允许误差的最大检定示值标准偏差
        /// </summary>
        private double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                // Tolerances are shown with a leading ±, formatted to ErrorDecimalDigits by
                // TailComplementZeroToCertainDigits; the percentage strings follow the same 300Box
                // and span rules as the maxima. The field starts at 0, but the Clear inside
                // Initialize sets it to NaN.
                var info = UUTInfo as PrecisionPressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    ToleranceOfReadingStr = "/";
                    ToleranceOfReadingStrNoUnit = "/";
                    ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                    {
                        ToleranceOfReadingStrNoUnit = ToleranceOfReadingStr = String.Format("±{0}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits)) + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX");
                        ToleranceOfReadingPercentStr = RoundDecimalByPressureAccuracy(value / 300.0 * 100.0, info);
                    }
                    else
                    {
                        ToleranceOfReadingStr = String.Format("±{0}{1}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits), info.Range.Unit);
                        ToleranceOfReadingStrNoUnit = String.Format("±{0}{1}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits), String.Empty);
                        ToleranceOfReadingPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(info.Range.Up.P - info.Range.Down.P) * 100.0, info);
                    }
                }
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }
        private string _ToleranceOfReadingStr;
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr"); }
        }
        private string _ToleranceOfReadingPercentStr;
        public string ToleranceOfReadingPercentStr
        {
            get { return _ToleranceOfReadingPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr"); }
        }
        private string _ToleranceOfReadingStrNoUnit;
        public string ToleranceOfReadingStrNoUnit
        {
            get { return _ToleranceOfReadingStrNoUnit; }
            set { SetPropertyValue(ref _ToleranceOfReadingStrNoUnit, value, "ToleranceOfReadingStrNoUnit"); }
        }

        private double _ToleranceOfTappedChanges;
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set
            {
                // Unlike ToleranceOfReading, no ± prefix is added, as this limit is compared with
                // absolute tapped changes.
                var info = UUTInfo as PrecisionPressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    ToleranceOfTappedChangesStr = "/";
                    ToleranceOfTappedChangesStrNoUnit = "/";
                    ToleranceOfTappedChangesPercentStr = "/";
                }
                else
                {
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                    {
                        ToleranceOfTappedChangesStrNoUnit = ToleranceOfTappedChangesStr = String.Format("{0}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits)) + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX");
                        ToleranceOfTappedChangesPercentStr = RoundDecimalByPressureAccuracy(value / 300.0 * 100.0, info);
                    }
                    else
                    {
                        ToleranceOfTappedChangesStr = String.Format("{0}{1}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits), info.Range.Unit);
                        ToleranceOfTappedChangesStrNoUnit = String.Format("{0}{1}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits), String.Empty);
                        ToleranceOfTappedChangesPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(info.Range.Up.P - info.Range.Down.P) * 100.0, info);
                    }
                }
                SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges");
            }
        }
        private string _ToleranceOfTappedChangesStr;
        public string ToleranceOfTappedChangesStr
        {
            get { return _ToleranceOfTappedChangesStr; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesStr, value, "ToleranceOfTappedChangesStr"); }
        }
        private string _ToleranceOfTappedChangesPercentStr;
        public string ToleranceOfTappedChangesPercentStr
        {
            get { return _ToleranceOfTappedChangesPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesPercentStr, value, "ToleranceOfTappedChangesPercentStr"); }
        }
        private string _ToleranceOfTappedChangesStrNoUnit;
        public string ToleranceOfTappedChangesStrNoUnit
        {
            get { return _ToleranceOfTappedChangesStrNoUnit; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesStrNoUnit, value, "ToleranceOfTappedChangesStrNoUnit"); }
        }

        private double _ToleranceOfHysteresisError;
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                // Same formatting as ToleranceOfTappedChanges, for the hysteresis limit, which
                // CalculateToleranceOfPressureData sets equal to the absolute reading tolerance.
                var info = UUTInfo as PrecisionPressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = "/";
                    ToleranceOfHysteresisErrorStrNoUnit = "/";
                    ToleranceOfHysteresisErrorPercentStr = "/";
                }
                else
                {
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                    {
                        ToleranceOfHysteresisErrorStrNoUnit = ToleranceOfHysteresisErrorStr = String.Format("{0}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits)) + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX");
                        ToleranceOfHysteresisErrorPercentStr = (value / 300.0 * 100.0).ToString("0.00");
                        ToleranceOfHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / 300.0 * 100.0, info);
                    }
                    else
                    {
                        ToleranceOfHysteresisErrorStr = String.Format("{0}{1}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits), info.Range.Unit);
                        ToleranceOfHysteresisErrorStrNoUnit = String.Format("{0}{1}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits), String.Empty);
                        ToleranceOfHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(info.Range.Up.P - info.Range.Down.P) * 100.0, info);
                    }
                }
                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }
        private string _ToleranceOfHysteresisErrorStr;
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr"); }
        }
        private string _ToleranceOfHysteresisErrorPercentStr;
        public string ToleranceOfHysteresisErrorPercentStr
        {
            get { return _ToleranceOfHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorPercentStr, value, "ToleranceOfHysteresisErrorPercentStr"); }
        }
        private string _ToleranceOfHysteresisErrorStrNoUnit;
        public string ToleranceOfHysteresisErrorStrNoUnit
        {
            get { return _ToleranceOfHysteresisErrorStrNoUnit; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorStrNoUnit, value, "ToleranceOfHysteresisErrorStrNoUnit"); }
        }

        private double _ToleranceOfNonLinearError;
        public double ToleranceOfNonLinearError
        {
            get { return _ToleranceOfNonLinearError; }
            set
            {
                // Only the box-suffixed form exists; CalculateAllSetpointsError copies this value
                // from the entry that holds the largest non-linearity.
                if (Double.IsNaN(value)) ToleranceOfNonLinearErrorStr = "/";
                else ToleranceOfNonLinearErrorStr = String.Format("{0}", value.TailComplementZeroToCertainDigits(ErrorDecimalDigits)) + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX");
                SetPropertyValue(ref _ToleranceOfNonLinearError, value, "ToleranceOfNonLinearError");
            }
        }
        private string _ToleranceOfNonLinearErrorStr;
        public string ToleranceOfNonLinearErrorStr
        {
            get { return _ToleranceOfNonLinearErrorStr; }
            set { SetPropertyValue(ref _ToleranceOfNonLinearErrorStr, value, "ToleranceOfNonLinearErrorStr"); }
        }

        /// <summary>
        /// Computes the object-wide tolerances from the range span and FSPercent; an item that is
        /// NotCalibration or Unknown gets NaN, which shows as "/". ToleranceOfNonLinearError is not
        /// set here.
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            var info = UUTInfo as PrecisionPressureGaugeInfo;

            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Example: a 0 to 10 range at 0.25 percent gives 10 × 0.25 × 0.01 = 0.025, rounded
                // to 8 decimals.
                ToleranceOfReading = Math.Round(Math.Abs(info.Range.Up.P - info.Range.Down.P) * info.Accuracy.FSPercent * 0.01, 8);
            }
            else
            {
                ToleranceOfReading = Double.NaN;
            }

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Hysteresis shares the reading limit, 0.025 in the example; when reading error is
                // off this copies NaN.
                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
            }
            else
            {
                ToleranceOfHysteresisError = Double.NaN;
            }

            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown)
            {
                // Tapped changes get half the reading limit, 0.0125 in the example.
                ToleranceOfTappedChanges = Math.Round(Math.Abs(ToleranceOfReading) / 2.0, 8);
            }
            else
            {
                ToleranceOfTappedChanges = Double.NaN;
            }

            // For 300Box gauges the values above are replaced by scale-unit ones, so this block
            // must stay after them: it reads the span-based ToleranceOfReading.
            if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
                {
                    // Example: 0.025 / 10 × 300 = 0.75, then rounded by resolution at a tenth of
                    // EstimatedAccuracy.
                    ToleranceOfReading = (ToleranceOfReading / Math.Abs(info.Range.Up.P - info.Range.Down.P) * 300.0).RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy * 0.1);
                }
                else
                {
                    ToleranceOfReading = Double.NaN;
                }

                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
                {
                    ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
                }
                else
                {
                    ToleranceOfHysteresisError = Double.NaN;
                }

                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown)
                {
                    // The tapped limit comes from the accuracy grade table instead of half the
                    // reading limit; AccuracyGrades must be a
                    // PrecisionDial300AccuracyGradesSetting here.
                    var prp = AccuracyGrades as PrecisionDial300AccuracyGradesSetting;
                    ToleranceOfTappedChanges = Math.Round(prp.GetAccuracyToleranceOfTapping(info.Accuracy.FSPercent), 8);
                }
                else
                {
                    ToleranceOfTappedChanges = Double.NaN;
                }
            }
        }

        /// <summary>
        /// True when every entry passes ValidSingleSetPoint, and also true for an empty collection;
        /// PressureData must not be null.
        /// </summary>
        public bool IsValidPressureData()
        {
            return PressureData.All(spData =>
            {
                return ValidSingleSetPoint(spData);
            });
        }
        #endregion

        #region 示值平稳性
        private CalibrationRecordTestItemStatus _TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicatorSmothness, value, "TestItemOfIndicatorSmothness", true);
            }
        }

        private TestResultItemWithBool _TestItemOfIndicatorSmothnessWithCode;

        public TestResultItemWithBool TestItemOfIndicatorSmothnessWithCode
        {
            get
            {
                return _TestItemOfIndicatorSmothnessWithCode ??
                       (_TestItemOfIndicatorSmothnessWithCode =
                           new TestResultItemWithBool("IndicatorSmothness")
                           {
                               IsCheck = true,
                               IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIndicatorSmothness)
                           }.TestItemStatusBinding(() => TestItemOfIndicatorSmothness) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfIndicatorSmothnessWithCode, value, (() => TestItemOfIndicatorSmothnessWithCode)))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIndicatorSmothness);
                }
            }
        }

        /// <summary>
        /// Same flow as DoAppearanceCheck, for indicator smoothness.
        /// </summary>
        public bool DoIndicatorSmothness()
        {
            if (TestItemOfIndicatorSmothness == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            TestItemOfIndicatorSmothness = TestItemOfIndicatorSmothnessWithCode.TestItemStatus;
            return TestItemOfIndicatorSmothnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        #endregion

        #region 超压记录
        private List<OverPressureInfo> _OverPressureRecord;
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return _OverPressureRecord; }
            set
            {
                SetPropertyValue(ref _OverPressureRecord, value, () => OverPressureRecord);
            }
        }

        #endregion

        #endregion

        #region init

        /// <summary>
        /// Resets results with Clear, then, only when gauge info exists, overwrites
        /// EstimatedAccuracy with the global default, derives digit counts and calculation methods,
        /// and rebuilds the set-point collections and their grouped view. Any readings already held
        /// are discarded.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Clear();
            if (UUTInfo == null) return;
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            info.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;
            // UUT digits follow resolution × EstimatedAccuracy rounded to 7 decimals; resolution
            // 0.01 with 0.1 passes 0.001 to GetDataDigits. Reference values keep one digit more
            // than the UUT.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution * info.EstimatedAccuracy, 7));
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            // A global method other than Unknown wins over the gauge-specific default; the
            // not-tapped rule below is chosen the same way.
            CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Unknown ?
                    GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            CalculationMethodAboutNotTappedValue = GlobalParam.Instance.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.Unknown ?
                 GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue : GlobalParam.Instance.CalculationMethodAboutNotTappedValue;
            // Collections are built before the grouped view, which InitilizeGroupedTestDataList
            // only creates once PressureData exists.
            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }

        //初始化检定数据集合
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Picks the error rounding direction from the pressure calibration method:
            // StandardTargeting and DUTTargetingWithFix get Down, DUTTargeting gets Up, and any
            // other method or a non-pressure profile keeps the current setting. Then both
            // collections are replaced, discarding earlier readings.
            var cproifle = Profile as PressureCalibrationProfile;
            if (cproifle != null)
            {
                if (cproifle.CalibrationMethod == PressureCalibrationMethod.StandardTargeting || cproifle.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                {
                    ErrorRoundMethod = ErrorRoundingMethod.Down;
                }
                else if (cproifle.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                {
                    ErrorRoundMethod = ErrorRoundingMethod.Up;
                }
            }
            // Only reading error is reset here; tapped change and hysteresis statuses keep their
            // values, and InCalibration does not trigger the NotCalibration cascade.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
            PressureDataFinalResult = new ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>();
            // Without a profile or points the collections stay empty, which later makes
            // IsValidData return false while reading error is active.
            if (Profile != null && Profile.Points != null)
            {
                for (var i = 0; i < Profile.Points.Count; ++i)
                {
                    var finalResult = new PrecisionPressureGaugeSetPointFinalResult();
                    // Each cycle of point i gets its own entry with SequenceNumber i + 1; the same
                    // entry objects go to both PressureData and the point's final result.
                    for (var j = 0; j < Profile.Cycles; ++j)
                    {
                        var pData = new RoundTripDialPressureGaugeSetPointData();
                        pData.TestData = this;
                        pData.CycleIndex = j;
                        pData.SequenceNumber = i + 1;
                        pData.SetPoint = Profile.Points[i].SetPoint;
                        // When requested, both reference readings are pre-filled with the nominal
                        // set point.
                        if (isInitilizeRefValue)
                        {
                            pData.AscRefValue = Profile.Points[i].SetPoint;
                            pData.DescRefValue = Profile.Points[i].SetPoint;
                        }
                        pData.CalibrationPoint = Profile.Points[i];
                        finalResult.SetPointDataList.Add(pData);
                        PressureData.Add(pData);
                    }
                    finalResult.SetPoint = Profile.Points[i].SetPoint;
                    finalResult.CalibrationPoint = Profile.Points[i];
                    PressureDataFinalResult.Add(finalResult);
                }
                // RoundSetPoint receives each calibration point once per cycle, since the point
                // objects repeat across cycles; the final results then get their order through
                // SetCollectionSequence.
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);
                PressureDataFinalResult.SetCollectionSequence();
            }
        }

        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null) return;
            // Groups the entries by their CycleNumber property, so the view must be rebuilt
            // whenever the collection is replaced.
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        #endregion

        #region 清空数据

        /// <summary>
        /// Keeps the collections and their set points but asks every entry and final result to
        /// clear its test data. TestResult goes back to InCalibration, failure text is emptied, and
        /// all maxima and tolerances become NaN so their display strings read "/". The per-item
        /// statuses are left as they are.
        /// </summary>
        public override void Clear()
        {
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            // These NaN assignments go through setters whose NaN branch never reads UUTInfo, so
            // Clear works before gauge info is available.
            MaxReadingError = MaxTappedChanges = MaxHysteresisError = MaxNonLinearError = Double.NaN;
            ToleranceOfReading = ToleranceOfTappedChanges = ToleranceOfHysteresisError = ToleranceOfNonLinearError = Double.NaN;

            if (PressureData != null)
            {
                foreach (var pData in PressureData)
                {
                    pData.ClearTestData();
                }
            }
            if (PressureDataFinalResult != null)
            {
                foreach (var finalResult in PressureDataFinalResult)
                {
                    finalResult.ClearTestData();
                }
            }
        }

        #endregion

        /// <summary>
        /// Besides the all-NotCalibration case, it returns true early when GetIsVisualTestItemPass
        /// reports a visual failure. Otherwise, with reading error active, it needs at least one
        /// entry and every entry's ValidData; a null or empty PressureData gives false.
        /// </summary>
        public override bool IsValidData()
        {
            bool ret = true;
            int notCalibrationCount = TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (TestItemStatusList.Count == notCalibrationCount) return false; // 全部都是 NotCalibration 状态
            if (!GetIsVisualTestItemPass()) return true;

            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (PressureData != null && PressureData.Count > 0)
                {
                    foreach (var sp in PressureData)
                    {
                        // Each checked entry is re-pointed at this object before validation; the
                        // loop stops at the first invalid entry, so later ones keep their old
                        // link.
                        sp.TestData = this;
                        if (!sp.ValidData())
                        {
                            ret = false;
                            break;
                        }
                    }
                }
                else return false;
            }
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            // Reached only past the early returns: non-300Box gauges get non-linearity forced to
            // NotCalibration, so this validation also changes state.
            if(info.PrecisionGaugeType != PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                TestItemOfNonLinear = CalibrationRecordTestItemStatus.NotCalibration;
            }

            return ret;
        }

        /// <summary>
        /// Restores the global EstimatedAccuracy when it is 0, since rounding by resolution uses
        /// it, then lets each entry assign its own values.
        /// </summary>
        public override void AssignmentData()
        {
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            if (info.EstimatedAccuracy == 0) info.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;
            if (PressureData == null) return;
            foreach (var setPointData in PressureData)
            {
                setPointData.AssignmentData();
            }
        }

        public override void AssignmentData(SetPointDataBase setPointData)
        {
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            if (info.EstimatedAccuracy == 0) info.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;
            if (PressureData == null) return;

            // Only round-trip entries are handled; any other set-point type is ignored.
            if (setPointData is RoundTripDialPressureGaugeSetPointData)
            {
                var roundTripSetpointData = setPointData as RoundTripDialPressureGaugeSetPointData;
                Double val = Double.NaN;
                // Each typed string is parsed; references are rounded by RoundDouble45 to
                // ReferenceDecimalDigits, UUT readings by resolution and EstimatedAccuracy. A
                // string that does not parse, including null or empty, yields NaN, which
                // ValidSingleSetPoint later treats as missing.
                if (Double.TryParse(roundTripSetpointData.AscRefValueString, out val)) roundTripSetpointData.AscRefValue = val.RoundDouble45(ReferenceDecimalDigits); else roundTripSetpointData.AscRefValue = Double.NaN;
                if (Double.TryParse(roundTripSetpointData.DescRefValueString, out val)) roundTripSetpointData.DescRefValue = val.RoundDouble45(ReferenceDecimalDigits); else roundTripSetpointData.DescRefValue = Double.NaN;
                if (Double.TryParse(roundTripSetpointData.AscNotTappedValueString, out val)) roundTripSetpointData.AscNotTappedValue = val.RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy); else roundTripSetpointData.AscNotTappedValue = Double.NaN;
                if (Double.TryParse(roundTripSetpointData.DescNotTappedValueString, out val)) roundTripSetpointData.DescNotTappedValue = val.RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy); else roundTripSetpointData.DescNotTappedValue = Double.NaN;
                if (Double.TryParse(roundTripSetpointData.AscTappedValueString, out val)) roundTripSetpointData.AscTappedValue = val.RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy); else roundTripSetpointData.AscTappedValue = Double.NaN;
                if (Double.TryParse(roundTripSetpointData.DescTappedValueString, out val)) roundTripSetpointData.DescTappedValue = val.RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy); else roundTripSetpointData.DescTappedValue = Double.NaN;
            }
        }

        #region 计算数据

        /// <summary>
        /// Runs the full verdict: clears maxima and tolerances, evaluates appearance and zero
        /// error, then the reading data, then indicator smoothness, collecting failure lines in
        /// that order into NoPassContent. The return value and TestResult are Pass only when every
        /// item in TestItemStatusList is Pass or NotCalibration.
        /// </summary>
        public override bool Calculate()
        {
            var sp = new StringBuilder();
            // Resetting to NaN first keeps values of a previous run from surviving when an item is
            // skipped this time.
            MaxReadingError = MaxHysteresisError = MaxTappedChanges = MaxNonLinearError = Double.NaN;
            ToleranceOfReading = ToleranceOfTappedChanges = ToleranceOfHysteresisError = ToleranceOfNonLinearError = Double.NaN;
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoAppearanceCheck())
                {
                    // Failure line: the localized template filled with the item's settings text,
                    // followed by the item's AdditionalNote.
                    sp.AppendLine(String.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }
            if (TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIsPassZeroError())
                {
                    sp.AppendLine(String.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROERRORUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIsPassZeroErrorWithCode, true)) + TestItemOfIsPassZeroErrorWithCode.AdditionalNote);
                }
            }
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // CalculateAllSetpoints returns its own failure lines, each already ending in a
                // line break, so they are appended as they are.
                sp.Append(CalculateAllSetpoints());
            }
            if (TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIndicatorSmothness())
                {
                    sp.AppendLine(String.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATORSMOTHNESSUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIndicatorSmothnessWithCode, true)) + TestItemOfIndicatorSmothnessWithCode.AdditionalNote);
                }
            }
            // The combined data verdict is refreshed after the data items have their new statuses.
            SetIsCalibrationDataPass();
            NoPassContent = sp.ToString();
            // InCalibration and Unknown count as failures here: statuses Pass, Pass,
            // NotCalibration, Pass, InCalibration and so on give false and TestResult UnPass.
            bool isPass = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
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
        /// Looks only at the four data items and, unlike Calculate, treats InCalibration as
        /// acceptable, so only UnPass or Unknown make it false.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            var ret = (new List<CalibrationRecordTestItemStatus>()
            {
                TestItemOfReadingError, TestItemOfTappedChanges, TestItemOfHysteresisError, TestItemOfNonLinear
            }).All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            return ret;
        }

        /// <summary>
        /// Aggregates per-point results only when there is at least one entry and every entry is
        /// valid; PressureData must not be null. It returns the failure text of
        /// CalculateAllSetpointsError, or an empty string when readings are incomplete.
        /// </summary>
        public string CalculateAllSetpoints()
        {
            if (PressureDataFinalResult == null) PressureDataFinalResult = new ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>();
            string nopass = string.Empty;
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            if (PressureData.Count > 0 && PressureData.All(spData => spData.ValidData()))
            {
                foreach (var sp in PressureData)
                {
                    // Each entry runs its own calculation first, because the aggregation below
                    // reads their errors and pass flags.
                    sp.Calculate();
                }

                // With a stop pin on a negative range, the tolerance text at set point 0 loses its
                // first character, the ± that CalculateSingleSetPoint writes in front; All with a
                // constant true only serves to visit every match.
                if (info.StopPin && info.Range.RangeType == PressureRangeType.Negative)
                {
                    PressureData.Where(t => t.CalibrationPoint.SetPoint == 0).All(t =>
                    {
                        t.ToleranceOfReadingString = t.ToleranceOfReadingString.Substring(1);
                        return true;
                    });
                }

                bool canNotUseNonTappedValue = CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.TappedReadingError;
                // Final results are matched to profile points by SequenceNumber; a missing one is
                // created and appended, an existing one is cleared and refilled.
                foreach (var point in Profile.Points)
                {
                    var result = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == point.SequenceNumber);
                    if (result == null)
                    {
                        result = new PrecisionPressureGaugeSetPointFinalResult();
                        result.SetPoint = point.SetPoint;
                        PressureDataFinalResult.Add(result);
                    }
                    else
                    {
                        result.ClearTestData();
                    }
                    result.CalibrationPoint = point;
                    result.SequenceNumber = point.SequenceNumber;
                    // Ascending average over the cycles: tapped readings only when tapping is off
                    // or not-tapped values are ignored, otherwise the mean of the tapped and
                    // not-tapped averages. Tapped 10.02 and 10.04 with not-tapped 10.00 and 10.02
                    // give (10.03 + 10.01) / 2 = 10.02. Average throws when no entry has this
                    // SequenceNumber, so profile sequence numbers must match the i + 1 numbering
                    // from InitilizeProfile.
                    double v1 = (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration || canNotUseNonTappedValue) ? PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscTappedValue)
                       : (PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscTappedValue) + PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscNotTappedValue)) / 2.0;
                    result.AscAverageValue = v1.RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    result.AscAcerageValueString = result.AscAverageValue.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    double v2 = (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration || canNotUseNonTappedValue) ? PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescTappedValue)
                        : (PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescTappedValue) + PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescNotTappedValue)) / 2.0;
                    result.DescAverageValue = v2.RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    result.DescAverageValueString = result.DescAverageValue.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    // The overall mean uses the unrounded v1 and v2 and is rounded once.
                    result.AverageValue = ((v1 + v2) / 2.0).RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    result.AverageValueString = result.AverageValue.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    // The largest-magnitude reading error over this point's cycles, the value
                    // compared with ToleranceOfReading.
                    result.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.ReadingError).ToList());
                    result.MaxReadingErrorString = result.MaxReadingError.Round(ErrorDecimalDigits);
                    // A NaN maximum leaves the pass flag as ClearTestData left it. The comparison
                    // reads the object-level ToleranceOfReading as it stands now;
                    // CalculateToleranceOfPressureData sets it, and a NaN limit makes the
                    // comparison false.
                    if (!Double.IsNaN(result.MaxReadingError)) result.IsReadingErrorPass = Math.Abs(result.MaxReadingError) <= ToleranceOfReading;

                    // Found by exact equality, so this expects GetAbsMaxValue to return one of
                    // this point's ReadingError values unchanged.
                    var maxPData = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).FirstOrDefault(pData => pData.ReadingError == result.MaxReadingError);

                    // The four readings of the cycle holding the maximum, ordered by absolute
                    // error, largest first; OrderByDescending is stable, so ties keep the listed
                    // order.
                    var orderedReadingErrors = new[]
					{
						new {UUTValue=maxPData.AscNotTappedValue, Error=maxPData.AscNotTappedReadingError, IsAsc=true, IsTapped=false},
						new {UUTValue=maxPData.AscTappedValue, Error=maxPData.AscTappedReadingError, IsAsc=true, IsTapped=true},
						new {UUTValue=maxPData.DescNotTappedValue, Error=maxPData.DescNotTappedReadingError, IsAsc=false, IsTapped=false},
						new {UUTValue=maxPData.DescTappedValue, Error=maxPData.DescTappedReadingError, IsAsc=false, IsTapped=true}
					}.OrderByDescending(t => Math.Abs(t.Error));
                    var pressureProfile = Profile as PressureCalibrationProfile;
                    // With tapping and the TotalValue rule, each direction takes the reading with
                    // its largest error among tapped and not tapped, and the overall value is the
                    // single largest. Otherwise the tapped readings are used, and the overall one
                    // is the tapped reading with the larger error.
                    if (pressureProfile.IsTapping && CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.TotalValue)
                    {
                        result.AscUUTValueAtMaxError = orderedReadingErrors.First(t => t.IsAsc).UUTValue;
                        result.DescUUTValueAtMaxError = orderedReadingErrors.First(t => !t.IsAsc).UUTValue;
                        result.UUTValueAtMaxError = orderedReadingErrors.First().UUTValue;
                    }
                    else
                    {
                        result.AscUUTValueAtMaxError = maxPData.AscTappedValue;
                        result.DescUUTValueAtMaxError = maxPData.DescTappedValue;
                        result.UUTValueAtMaxError = orderedReadingErrors.First(t => t.IsTapped).UUTValue;
                    }


                    result.AscUUTValueAtMaxErrorString = result.AscUUTValueAtMaxError.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    result.DescUUTValueAtMaxErrorString = result.DescUUTValueAtMaxError.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    result.UUTValueAtMaxErrorString = result.UUTValueAtMaxError.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);

                    // Spread of this point's readings across cycles and directions, including
                    // not-tapped ones when they count: 10.02, 10.04, 9.98 and 10.00 give 10.04 −
                    // 9.98 = 0.06.
                    var values = new List<double>();
                    values.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.AscTappedValue).ToList());
                    values.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.DescTappedValue).ToList());
                    if (!canNotUseNonTappedValue && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        values.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.AscNotTappedValue).ToList());
                        values.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.DescNotTappedValue).ToList());
                    }
                    result.MaxDifference = (values.Max() - values.Min()).RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    result.MaxDifferenceString = result.MaxDifference.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);

                    // Tapped change and hysteresis maxima are judged against the object-level
                    // limits as they stand now, like the reading error above.
                    if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        result.MaxTappingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.TappedChanges).ToList());
                        result.MaxTappingErrorString = result.MaxTappingError.Round(ErrorDecimalDigits);
                        if (!Double.IsNaN(result.MaxTappingError)) result.IsTappingErrorPass = Math.Abs(result.MaxTappingError) <= ToleranceOfTappedChanges;
                    }
                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // Max rather than a magnitude search, since CalculateSingleSetPoint
                        // already stores hysteresis as an absolute value.
                        result.MaxHysteresisError = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Max(pData => pData.HysteresisError);
                        result.MaxHysteresisErrorString = result.MaxHysteresisError.Round(ErrorDecimalDigits);
                        if (!Double.IsNaN(result.MaxHysteresisError)) result.IsHysteresisErrorPass = Math.Abs(result.MaxHysteresisError) <= ToleranceOfHysteresisError;
                    }
                    bool isNonlineEnable = false;
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box && TestItemOfNonLinear != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // The first point has no previous point to compare with, so non-linearity
                        // starts at sequence 2; Max fits because each entry's value is a
                        // max-minus-min spread.
                        if (result.SequenceNumber != 1)
                        {
                            isNonlineEnable = true;
                            result.MaxNonLinear = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Max(pData => pData.NonLinearError);
                            result.MaxNonLinearString = result.MaxNonLinear.Round(ErrorDecimalDigits);
                            if (!Double.IsNaN(result.MaxNonLinear)) result.IsNonLinearErrorPass = Math.Abs(result.MaxNonLinear) <= ToleranceOfNonLinearError;
                        }
                    }
                    // The point passes when reading error passes and each other active check
                    // passes; non-linearity counts only where it was evaluated.
                    result.Passed = result.IsReadingErrorPass && (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration || result.IsHysteresisErrorPass) &&
                        (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration || result.IsTappingErrorPass) &&
                        (!isNonlineEnable || result.IsNonLinearErrorPass);
                }

                // Set points are rounded again over the final results' points, then the
                // object-wide statuses and failure text are derived.
                Profile.RoundSetPoint(PressureDataFinalResult.Select(t => t.CalibrationPoint), this);
                nopass = CalculateAllSetpointsError();
            }
            else
            {
                // Incomplete readings: reading error always falls back to InCalibration, the other
                // active data items do too, and all four messages show "/"; the returned text
                // stays empty.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box && TestItemOfNonLinear != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfNonLinear = CalibrationRecordTestItemStatus.InCalibration;

                TappedChangesResultMessage = NonLinearResultMessage = HysteresisErrorResultMessage = ReadingErrorResultMessage = "/";
            }
            return nopass;
        }

        /// <summary>
        /// Derives object-wide results from the entries: tolerances first, then for each active
        /// item its maximum over all entries, its status from the entries' own pass flags, a
        /// message, a failure line on UnPass, and the item's IsPass. It ends with the four summary
        /// flags and returns the collected failure lines.
        /// </summary>
        private string CalculateAllSetpointsError()
        {
            var sp = new StringBuilder();
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            // Must come first: the messages and failure lines below read the tolerance values and
            // strings, and the summary flags compare against these limits.
            CalculateToleranceOfPressureData();

            bool v = false;
            // GetAbsMaxValue also reports a flag through v; only when it is raised is the symbol
            // handler, just disabled by the MaxReadingError setter, enabled and processed.
            MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Select(spData => spData.ReadingError).ToList(), ref v);
            if (v)
            {
                MaxReadingErrorSymbolHandler.IsAvailable = true;
                MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
            }
            // The status comes from every entry's IsReadingPass, and an empty collection counts as
            // passing; the maximum and its string serve the message and the summary flag.
            bool allReadingErrorPass = PressureData.All(spData => spData.IsReadingPass);
            if (allReadingErrorPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;
                sp.AppendLine(String.Format(
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"),
                    ToleranceOfReadingStr, MaxReadingErrorStr, GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
            }
            // The item's IsPass is refreshed from the status because the data items have no
            // reverse binding.
            TestItemOfReadingErrorWithCode.IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfReadingError);

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(PressureData.Select(spData => spData.HysteresisError).ToList());
                bool allHyteresisErrorPass = PressureData.All(spData => spData.IsHysteresisPass);
                if (allHyteresisErrorPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;
                    // Unlike the reading error line, hysteresis and tapped change lines are filled
                    // with the raw numbers plus a unit: the localized box text for 300Box gauges,
                    // otherwise the range unit.
                    sp.AppendLine(String.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXHYSTERESISPOINTERROR_WITHTEXT"),
                        ToleranceOfHysteresisError, MaxHysteresisError,
                        info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX") : info.Range.Unit.ToString(), GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true)));
                }
                TestItemOfHysteresisErrorWithCode.IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfHysteresisError);
            }

            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxTappedChanges = PressureDataCalculator.GetAbsMaxValue(PressureData.Select(spData => spData.TappedChanges).ToList());
                bool allTappingErrorPass = PressureData.All(spData => spData.IsTappedChangePass);
                if (allTappingErrorPass)
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Pass;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.UnPass;

                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfTappedChangesStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxTappedChangesStr;
                    sp.AppendLine(String.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXTAPPEDPOINTERROR_WITHTEXT"),
                        ToleranceOfTappedChanges, MaxTappedChanges,
                        info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX") : info.Range.Unit.ToString(), GetCalItemSettingTxt(TestItemOfTappedChangesWithCode, true)));
                }
                TestItemOfTappedChangesWithCode.IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfTappedChanges);
            }

            if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box && TestItemOfNonLinear != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Starts at 0 rather than NaN and skips sequence 1. With >=, a later entry wins a
                // tie, and the tolerance is copied from whichever entry holds the maximum, since
                // each entry has its own limit: 0.2 at tolerance 1.0 followed by 0.2 at 0.8 leaves
                // 0.2 and 0.8. A NaN error never replaces the current maximum.
                MaxNonLinearError = 0;
                foreach (var sp1 in PressureData)
                {
                    if (sp1.SequenceNumber == 1)
                    {
                        continue;
                    }
                    if (Math.Abs(sp1.NonLinearError) >= Math.Abs(MaxNonLinearError))
                    {
                        MaxNonLinearError = sp1.NonLinearError;
                        ToleranceOfNonLinearError = sp1.ToleranceOfNonLinear;
                    }
                }
                // Entries of the first point are passed over; all others must report
                // IsNonLinearPass.
                bool pass = PressureData.All(pData => pData.SequenceNumber == 1 || pData.IsNonLinearPass);
                if (pass)
                {
                    TestItemOfNonLinear = CalibrationRecordTestItemStatus.Pass;
                    NonLinearResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfNonLinear = CalibrationRecordTestItemStatus.UnPass;

                    NonLinearResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfNonLinearErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxNonLinearErrorStr;
                    sp.AppendLine(String.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXNONLINEPOINTERROR_WITHTEXT"),
                        ToleranceOfNonLinearError, MaxNonLinearError, GetCalItemSettingTxt(TestItemOfNonLinearWithCode, true)));
                }
                TestItemOfNonLinearWithCode.IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfNonLinear);
            }

            // These summary flags compare each maximum with its tolerance. A NaN
            // maximum counts as passed.
            IsReadingErrorPass = Double.IsNaN(MaxReadingError) || Math.Abs(MaxReadingError) <= ToleranceOfReading;
            IsHysteresisErrorPass = Double.IsNaN(MaxHysteresisError) || Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            IsTappedErrorPass = Double.IsNaN(MaxTappedChanges) || Math.Abs(MaxTappedChanges) <= ToleranceOfTappedChanges;
            // IsNonLinearErrorPass is assigned last because its setter recomputes the combined
            // verdict from all four flags.
            IsNonLinearErrorPass = Double.IsNaN(MaxNonLinearError) || Math.Abs(MaxNonLinearError) <= ToleranceOfNonLinearError;

            return sp.ToString();
        }
        #endregion

        /// <summary>
        /// Processes the reading error symbol handler only when it reports that it can; this is
        /// separate from the processing CalculateAllSetpointsError triggers when GetAbsMaxValue
        /// raises its flag.
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            if (MaxReadingErrorSymbolHandler.CanProcess())
            {
                MaxReadingErrorSymbolHandler.Process();
            }
        }

        #region 最终结果

        /// <summary>
        /// Rebuilds TestResult from TestItemStatusList: the first item that is neither
        /// NotCalibration nor Pass, for example InCalibration, makes it UnPass; otherwise it is
        /// Pass. The local flag is set when such an item is found.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool allPass = false;

            // TestItemStatusList builds a new list on each access, so every iteration reads fresh
            // statuses.
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration
                    && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    allPass = true;
                    break;
                }
            }

            TestResult = allPass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// Returns the failure text from the last Calculate; empty after Clear.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }
        #endregion

        //当拷贝TestData的时候使用
        public override void DataMapping()
        {
            // After test data is copied, each entry is pointed back at this object.
            if (PressureData != null)
            {
                foreach (var psdata in PressureData)
                {
                    psdata.TestData = this;
                }
            }
        }

        #region UI显示部分
        /// <summary>
        /// Ignores spData: every entry shares the span-based reading limit. Common gauges get it in
        /// range units; 0 to 10 at 0.25 percent gives 0.025.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            double toleranceOfReading = Math.Abs(info.Range.Up.P - info.Range.Down.P) * info.Accuracy.FSPercent * 0.01;
            if (info.PrecisionGaugeType == PrecisionPressureGaugeType.CommonPrecisionGauge)
            {
                return toleranceOfReading;
            }
            //否则就是精密压力计300型，此时刻度值的误差值等于
            double delta = Math.Abs(info.Range.Up.P - info.Range.Down.P);
            // In scale units 0.025 / 10 × 300 = 0.75, rounded by resolution at a tenth of
            // EstimatedAccuracy, as in CalculateToleranceOfPressureData.
            return (toleranceOfReading / delta * 300).RoundDoubleDataByResolution(info.Resolution, info.EstimatedAccuracy * 0.1);
        }

        /// <summary>
        /// Resets an entry completely: pass flags to null and every reading, change value,
        /// tolerance and error to NaN, with an empty tolerance text.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            var pspData = spData as RoundTripDialPressureGaugeSetPointData;

            pspData.Passed = pspData.IsValidData = null;
            pspData.AscRefValue = pspData.DescRefValue = pspData.AscNotTappedValue = pspData.DescNotTappedValue
                = pspData.AscTappedValue = pspData.DescTappedValue = pspData.AscTappedChangeValue = pspData.DescTappedChangeValue = Double.NaN;
            pspData.ToleranceOfNonLinear = pspData.ToleranceOfHysteresisError = pspData.ToleranceOfTappedChanges = pspData.ToleranceOfReading = Double.NaN;
            pspData.NonLinearError = pspData.HysteresisError = pspData.TappedChanges = pspData.ReadingError = Double.NaN;
            pspData.ToleranceOfReadingString = String.Empty;
        }

        public override void ClearSingleSetPoint(SetPointDataBase spData)
        {
            // Like InitialSingleSetPoint but keeps the entered readings and tapped change values,
            // clearing only pass flags, tolerances and errors.
            var pspData = spData as RoundTripDialPressureGaugeSetPointData;
            pspData.Passed = pspData.IsValidData = null;
            pspData.ToleranceOfNonLinear = pspData.ToleranceOfHysteresisError = pspData.ToleranceOfTappedChanges = pspData.ToleranceOfReading = Double.NaN;
            pspData.NonLinearError = pspData.HysteresisError = pspData.TappedChanges = pspData.ReadingError = Double.NaN;
            pspData.ToleranceOfReadingString = String.Empty;
        }

        /// <summary>
        /// An entry is valid when none of the values its active items need is NaN; with reading
        /// error off every entry is valid. With tapping on and hysteresis off, set point, ascending
        /// reference, tapped and not-tapped readings are required, and descending values may be
        /// empty.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            var pspData = spData as RoundTripDialPressureGaugeSetPointData;
            var dataContainers = new List<double>();
            dataContainers.Add(pspData.CalibrationPoint.SetPoint);
            dataContainers.Add(pspData.AscRefValue);
            dataContainers.Add(pspData.AscTappedValue);
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                dataContainers.Add(pspData.AscNotTappedValue);
            }
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                dataContainers.Add(pspData.DescRefValue);
                dataContainers.Add(pspData.DescTappedValue);
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    dataContainers.Add(pspData.DescNotTappedValue);
                }
            }
            return !PressureDataCalculator.ContainNaN(dataContainers);
        }

        /// <summary>
        /// Computes one entry: its limits, altitude correction, per-direction reading errors,
        /// corrected values, hysteresis, tapped changes and, for 300Box gauges, non-linearity
        /// against a neighbouring point. It then reruns the object-wide aggregation and sets Passed
        /// only when the entry is valid.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            var info = UUTInfo as PrecisionPressureGaugeInfo;
            var dspData = spData as RoundTripDialPressureGaugeSetPointData;
            // The reading limit comes from the entry's GetTolerance; hysteresis uses its absolute
            // value and tapped changes half of it, rounded to 8 decimals, unless the 300Box grade
            // table below replaces it.
            dspData.ToleranceOfReading = spData.GetTolerance();
            dspData.ToleranceOfReadingString = "±" + dspData.ToleranceOfReading.TailComplementZeroToCertainDigits(ErrorDecimalDigits);
            dspData.ToleranceOfHysteresisError = Math.Abs(dspData.ToleranceOfReading);
            dspData.ToleranceOfTappedChanges = Math.Round(dspData.ToleranceOfHysteresisError / 2.0, 8);

            if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                var psSetting = AccuracyGrades as PrecisionDial300AccuracyGradesSetting;
                dspData.ToleranceOfTappedChanges = psSetting.GetAccuracyToleranceOfTapping(info.Accuracy.FSPercent);
            }
            var dataPassList = new List<bool>();
            bool useRefValue = CalculationMethod == CalculationMethod.UsingDUTAscAndDescValue;
            bool canNotUseNonTappedValue = CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.TappedReadingError;
            // The controlled values are what readings are compared with: the nominal set point
            // under UsingDUTAscAndDescValue, otherwise the measured ascending and descending
            // references.
            double ascControledValue = useRefValue ? dspData.CalibrationPoint.SetPoint : dspData.AscRefValue;
            double descControledValue = useRefValue ? dspData.CalibrationPoint.SetPoint : dspData.DescRefValue;

            var profile = Profile as PressureCalibrationProfile;
            // Altitude correction is 0 when disabled, otherwise computed by the profile for the
            // mean of both controlled values in the range unit's name, then rounded to
            // ErrorDecimalDigits.
            if (!profile.IsEnableAltitudeCorrection)
            {
                dspData.AltitudeCorrection = 0.0.RoundDouble(ErrorDecimalDigits);
            }
            else
            {
                dspData.AltitudeCorrection = profile.CalAltitudeDiffCorrectionValue((ascControledValue + descControledValue) / 2.0, info.Range.Unit.Name).RoundDouble(ErrorDecimalDigits);
            }
            dspData.AltitudeCorrectionString = dspData.AltitudeCorrection.Round(ErrorDecimalDigits);
            // 300Box gauges convert the correction into scale units, matching readings that are
            // compared with PressureToScaleValue of the references.
            if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                dspData.AltitudeCorrection = info.PressureToScaleValue(dspData.AltitudeCorrection.RoundDouble(ErrorDecimalDigits));
                dspData.AltitudeCorrectionString = dspData.AltitudeCorrection.Round(ErrorDecimalDigits);
            }

            // Without tapping, one error per direction fills all three fields: tapped reading
            // minus the scaled controlled value, rounded, plus the altitude correction. Example:
            // 10.03 against 10.000 with no correction gives 0.03. The correction is added after
            // rounding.
            if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
            {
                dspData.AscReadingError = dspData.AscTappedReadingError = dspData.AscNotTappedReadingError =
                    (dspData.AscTappedValue 
                    - info.PressureToScaleValue(ascControledValue.RoundDouble(ReferenceDecimalDigits))).RoundDouble(ErrorDecimalDigits) + dspData.AltitudeCorrection;
                dspData.DescReadingError = dspData.DescTappedReadingError = dspData.DescNotTappedReadingError =
                    (dspData.DescTappedValue 
                    - info.PressureToScaleValue(descControledValue.RoundDouble(ReferenceDecimalDigits))).RoundDouble(ErrorDecimalDigits) + dspData.AltitudeCorrection;
            }
            else
            {
                dspData.AscNotTappedReadingError = (dspData.AscNotTappedValue 
                    - info.PressureToScaleValue(ascControledValue.RoundDouble(ReferenceDecimalDigits))).RoundDouble(ErrorDecimalDigits) + dspData.AltitudeCorrection;
                dspData.AscTappedReadingError = (dspData.AscTappedValue 
                    - info.PressureToScaleValue(ascControledValue.RoundDouble(ReferenceDecimalDigits))).RoundDouble(ErrorDecimalDigits) + dspData.AltitudeCorrection;
                // Each direction's error is the larger-magnitude of its not-tapped and tapped
                // errors, or only the tapped one when not-tapped values are ignored.
                var ascReadingErrors = !canNotUseNonTappedValue ? new List<double>() { dspData.AscNotTappedReadingError, dspData.AscTappedReadingError } :
                    new List<double>() { dspData.AscTappedReadingError };
                dspData.AscReadingError = PressureDataCalculator.GetAbsMaxValue(ascReadingErrors).RoundDouble(ErrorDecimalDigits);

                dspData.DescNotTappedReadingError = (dspData.DescNotTappedValue 
                    - info.PressureToScaleValue(descControledValue.RoundDouble(ReferenceDecimalDigits))).RoundDouble(ErrorDecimalDigits) + dspData.AltitudeCorrection;
                dspData.DescTappedReadingError = (dspData.DescTappedValue 
                    - info.PressureToScaleValue(descControledValue.RoundDouble(ReferenceDecimalDigits))).RoundDouble(ErrorDecimalDigits) + dspData.AltitudeCorrection;
                var descReadingErrors = !canNotUseNonTappedValue ? new List<double>() { dspData.DescNotTappedReadingError, dspData.DescTappedReadingError } :
                    new List<double>() { dspData.DescTappedReadingError };
                dspData.DescReadingError = PressureDataCalculator.GetAbsMaxValue(descReadingErrors).RoundDouble(ErrorDecimalDigits);
            }

            // Corrected values add each error to the nominal set point and round to
            // UUTDecimalDigits: error 0.03 at set point 10 gives 10.03.
            dspData.AscNotTappedCorrectionValue = (dspData.AscNotTappedReadingError + dspData.SetPoint).RoundDouble(UUTDecimalDigits);
            dspData.AscTappedCorrectionValue = (dspData.AscTappedReadingError + dspData.SetPoint).RoundDouble(UUTDecimalDigits);
            dspData.DescNotTappedCorrectionValue = (dspData.DescNotTappedReadingError + dspData.SetPoint).RoundDouble(UUTDecimalDigits);
            dspData.DescTappedCorrectionValue = (dspData.DescTappedReadingError + dspData.SetPoint).RoundDouble(UUTDecimalDigits);

            // The entry's reading error is the larger-magnitude of the two directions, and it
            // passes when its absolute value is within the limit; a NaN compares false.
            dspData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { dspData.AscReadingError, dspData.DescReadingError });
            dataPassList.Add(Math.Abs(dspData.ReadingError) <= dspData.ToleranceOfReading);
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis compares the tapped up-down difference with the difference of the
                // scaled controlled values, so the altitude correction cancels: 10.03 up and 10.01
                // down with references 10.000 and 9.995 give |0.02 − 0.005| = 0.015.
                dspData.HysteresisError = Math.Abs((dspData.AscTappedValue - dspData.DescTappedValue)
                    - (info.PressureToScaleValue(ascControledValue.RoundDouble(ReferenceDecimalDigits)) - info.PressureToScaleValue(descControledValue.RoundDouble(ReferenceDecimalDigits)))).RoundDouble(ErrorDecimalDigits);
                dataPassList.Add(dspData.HysteresisError <= dspData.ToleranceOfHysteresisError);
            }
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Tapped change per direction is tapped minus not-tapped; GlobalParam can make
                // both absolute before the larger-magnitude one is compared with the limit.
                dspData.AscTappedChangeValue = (dspData.AscTappedValue - dspData.AscNotTappedValue).RoundDouble(ErrorDecimalDigits);
                dspData.DescTappedChangeValue = (dspData.DescTappedValue - dspData.DescNotTappedValue).RoundDouble(ErrorDecimalDigits);
                if (GlobalParam.Instance.EnableAbsoluteValueOfTappedChang)
                {
                    dspData.AscTappedChangeValue = Math.Abs(dspData.AscTappedChangeValue);
                    dspData.DescTappedChangeValue = Math.Abs(dspData.DescTappedChangeValue);
                }
                dspData.TappedChanges = PressureDataCalculator.GetAbsMaxValue(new List<double>() { dspData.AscTappedChangeValue, dspData.DescTappedChangeValue });
                dataPassList.Add(Math.Abs(dspData.TappedChanges) <= dspData.ToleranceOfTappedChanges);
            }

            if (PressureData != null && info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box && TestItemOfNonLinear != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (dspData.SequenceNumber != 1)
                {
                    // The neighbouring entries of the same cycle are looked up by sequence number,
                    // one below and one above.
                    var prevPara = PressureData.FirstOrDefault(pData => pData.SequenceNumber == dspData.SequenceNumber - 1 && pData.CycleIndex == dspData.CycleIndex);
                    var nextPara = PressureData.FirstOrDefault(pData => pData.SequenceNumber == dspData.SequenceNumber + 1 && pData.CycleIndex == dspData.CycleIndex);
                    var testdata = prevPara;
                    if (Double.IsNaN(testdata.DescRefValue) && nextPara != null && Double.IsNaN(nextPara.DescRefValue)) testdata = nextPara;
                    // Computed only when the chosen neighbour has a descending reference.
                    if (!Double.IsNaN(testdata.DescRefValue))
                    {
                        double prevAscControledValue = useRefValue ? testdata.SetPoint : testdata.AscRefValue;
                        double prevDescControledValue = useRefValue ? testdata.SetPoint : testdata.DescRefValue;
                        // Limit: a tenth of the smaller step in controlled values between the two
                        // points, converted to scale units and rounded with resolution 1.0; a step
                        // of 1.000 gives the scale value of 0.1.
                        dspData.ToleranceOfNonLinear = info.PressureToScaleValue(Math.Min(ascControledValue.RoundDouble(ReferenceDecimalDigits) - prevAscControledValue.RoundDouble(ReferenceDecimalDigits),
                            descControledValue.RoundDouble(ReferenceDecimalDigits) - prevDescControledValue.RoundDouble(ReferenceDecimalDigits)) / 10.0).RoundDoubleDataByResolution(1.0, info.EstimatedAccuracy);

                        // Error: spread of the reading steps from the neighbour, over tapped and,
                        // when counted, not-tapped readings. Steps 30.2, 30.0, 30.1 and 29.9 give
                        // 30.2 − 29.9 = 0.3.
                        var columns = new List<double>();
                        double ascT_pre = testdata.AscTappedValue; columns.Add(dspData.AscTappedValue - ascT_pre);
                        double descT_pre = testdata.DescTappedValue; columns.Add(dspData.DescTappedValue - descT_pre);
                        if (!canNotUseNonTappedValue && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            double ascC_pre = testdata.AscNotTappedValue; columns.Add(dspData.AscNotTappedValue - ascC_pre);
                            double descC_pre = testdata.DescNotTappedValue; columns.Add(dspData.DescNotTappedValue - descC_pre);
                        }
                        dspData.NonLinearError = (columns.Max() - columns.Min()).RoundDouble(ErrorDecimalDigits);
                        dataPassList.Add(dspData.NonLinearError <= dspData.ToleranceOfNonLinear);
                    }
                }
            }
            // Passed is cleared before the object-wide aggregation reruns, so every single-entry
            // edit refreshes item statuses, maxima and messages. An invalid entry returns false
            // with Passed left null.
            dspData.Passed = null;
            CalculateAllSetpointsError();
            if (!ValidSingleSetPoint(spData))
            {
                SetIsCalibrationDataPass();
                return false;
            }
            SetIsCalibrationDataPass();
            // Passed is true only when every check added above holds.
            dspData.Passed = dataPassList.All(b => b);
            return dspData.Passed.Value;
        }

        /// <summary>
        /// Builds one repeatability group for the given set point from entries whose set point
        /// equals it exactly, converting readings from the range unit to the uncertainty unit. A
        /// source type other than FromData and FromRefData gives a group with no values.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var data = new ObservableCollection<SingleGroupRepeatabiletyData>();
            var setPoints = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            Unit unitU = Unit.GetUnit(uncertaintyUnit);
            var info = UUTInfo as PressureGaugeInfo;
            string unitPE = info.Range.Unit.ToString();
            bool canNotUseNonTappedValue = CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.TappedReadingError;

            // Expected count: two directions per cycle, doubled again when FromData includes
            // not-tapped values; 3 cycles give 6, or 12.
            int repeatCount = Profile.Cycles * 2;
            var sourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (sourceType == TypeAComponentDataSource.FromData)
            {
               if (!canNotUseNonTappedValue) repeatCount *= 2;
            }

            var itemData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, repeatCount, UUTDecimalDigits);
            itemData.Datas = new ObservableCollection<SetPointDataValue>();
            foreach (var sp in setPoints)
            {
                if (sourceType == TypeAComponentDataSource.FromData)
                {
                    itemData.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(sp.AscTappedValue, unitPE), unitU).P });
                    itemData.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(sp.DescTappedValue, unitPE), unitU).P });
                    if (!canNotUseNonTappedValue)
                    {
                        itemData.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(sp.AscNotTappedValue, unitPE), unitU).P });
                        itemData.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(sp.DescNotTappedValue, unitPE), unitU).P });
                    }
                }
                else if (sourceType == TypeAComponentDataSource.FromRefData)
                {
                    itemData.Datas.Add(new SetPointDataValue() { DecimalDigits = ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(sp.AscRefValue, unitPE), unitU).P });
                    itemData.Datas.Add(new SetPointDataValue() { DecimalDigits = ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(sp.DescRefValue, unitPE), unitU).P });
                }
            }

            data.Add(itemData);

            return data;
        }

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Exact set point match; null when no final results exist or none matches.
            return PressureDataFinalResult?.FirstOrDefault(t => t.CalibrationPoint.SetPoint == setpoint)?.UncertaintyModelID;
        }

        /// <summary>
        /// Returns at once when the gauge range text does not parse. Record entries are matched to
        /// final results by exact set point; the expanded uncertainty is converted to the range
        /// unit and stored with its inclusion factor and model ID. The largest uncertainty then
        /// goes to UUTInfo, even when uRecord is null.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            var range = default(PressureRange);
            if (!PressureRange.TryParse(UUTInfo.UUTRangeStr, out range)) return;

            var udatas = PressureDataFinalResult;
            if (uRecord != null)
            {
                foreach (var item in udatas)
                {
                    var spUItem = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (spUItem != null)
                    {
                        var p = new Pressure(spUItem.ExpandedUncertainty, spUItem.UncertaintyUnit);
                        item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(p, range.Unit), spUItem.InclusionFactor, "");
                        item.UncertaintyModelID = spUItem.EvaluationModel.ID;
                    }
                }
            }
            // Ordering by value picks the largest expanded uncertainty among the points that have
            // one; when none has, UUTInfo stays unchanged.
            var udic = udatas.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty)
                    .OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
            if (udic != null)
            {
                UUTInfo.Uncertainty = udic.UncertaintyString;
                UUTInfo.EUncertainty = udic.EUncertaintyString;
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return PressureDataFinalResult?.Select(t => t as SetPointDataBase).ToList();
        }

        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Null or empty input changes nothing, not even UUTInfo. Keys that are not final
            // results are ignored.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var key in udics.Keys)
                {
                    var finalResult = key as PrecisionPressureGaugeSetPointFinalResult;
                    if (finalResult != null)
                    {
                        finalResult.Uncertainty = udics[key];
                    }
                }
                var udic = PressureDataFinalResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty)
                    .OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (udic != null)
                {
                    UUTInfo.Uncertainty = udic.UncertaintyString;
                    UUTInfo.EUncertainty = udic.EUncertaintyString;
                }
            }

        }
        #endregion

        #region 历史误差记录

        public override Dictionary<HistoricalError.TestItemType, List<HistoricalError.HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical errors are read from the final results, one per profile point.
            return GetHistoricalErrorDataInternal(record, PressureDataFinalResult);
        }

        protected override List<HistoricalError.TestItemType> GetTestItemType()
        {
            var ret = base.GetTestItemType();
            // Indicator and hysteresis error histories are added only for items that IsCalibration
            // accepts.
            if (IsCalibration(TestItemOfReadingError)) ret.Add(HistoricalError.TestItemType.IndicatorError);
            if (IsCalibration(TestItemOfHysteresisError)) ret.Add(HistoricalError.TestItemType.HysteresisError);
            return ret;
        }

        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            var setpointResult = dataBase as PrecisionPressureGaugeSetPointFinalResult;
            // Only final results carry a maximum; anything else yields NaN.
            if (setpointResult != null) return new ErrorResult(setpointResult.MaxReadingError);
            else return Double.NaN;
        }

        protected override ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            var setpointResult = dataBase as PrecisionPressureGaugeSetPointFinalResult;
            if (setpointResult != null) return new ErrorResult(setpointResult.MaxHysteresisError);
            else return Double.NaN;
        }

        #endregion

        #region UnBindingTestItemStatus
        public override void UnBindingTestItemStatus()
        {
            // Reads the fields, not the properties, so items that were never built are not created
            // just to be unbound.
            _TestItemOfAppearanceCheckWithCode?.TestItemStatusUnBinding();
            _TestItemOfIndicatorSmothnessWithCode?.TestItemStatusUnBinding();
            _TestItemOfIsPassZeroErrorWithCode?.TestItemStatusUnBinding();
            _TestItemOfReadingErrorWithCode?.TestItemStatusUnBinding();
            _TestItemOfTappedChangesWithCode?.TestItemStatusUnBinding();
            _TestItemOfHysteresisErrorWithCode?.TestItemStatusUnBinding();
            _TestItemOfNonLinearWithCode?.TestItemStatusUnBinding();
        }
        #endregion

        #region verdicts of the data program's items

        /// <summary>
        /// These four statuses pass no fourth argument to SetPropertyValue and are not part of
        /// TestItemStatusList, so they do not affect Calculate or IsPass.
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
        private CalibrationRecordTestItemStatus _IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the indicator smoothness item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassIndicatorSmothnessItem
        {
            get { return _IsPassIndicatorSmothnessItem; }
            set { SetPropertyValue(ref _IsPassIndicatorSmothnessItem, value, "IsPassIndicatorSmothnessItem"); }
        }
        #endregion
    }
}
