/*
 * Holds and evaluates the readings for one range of a pressure gauge in a pressure regulator with
 * flowmeter, with IsHigh choosing between the first and second resolution, range, points and
 * cycles of the device info and profile. Construction calls Initialize, which clears results,
 * picks the calculation methods from GlobalParam and builds one round-trip row per point and
 * cycle; each row sits both in the flat PressureData list and in its point's entry in
 * SetPointResult. AssignmentData parses a row's typed strings into rounded numbers,
 * CalculateSingleSetPoint derives that row's reading, hysteresis and tapped errors, and Calculate
 * judges the zero-error and indicator-smoothness items before aggregating all points through
 * CalculateAllSetpoints and CalculateAllSetpointsError. The Max and Tolerance setters format
 * display strings from UUTInfo and IsHigh, so UUTInfo must be a PressureRegulatorWithFlowmeterInfo
 * before any non-NaN value is assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Utils.TestData;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter
{
    [Serializable]
    public class InnerDevice_PressureGauge_TestData : TestDataBase
    {
        #region field
        /// <summary>
        /// NaN marks an aggregate maximum that has not been computed; the public setters render NaN
        /// as "/" rather than a number with a unit. These initializers bypass the setters, so the
        /// display strings stay null until Clear runs from Initialize.
        /// </summary>
        private double _MaxReadingError = Double.NaN;
        private double _MaxTappedChanges = Double.NaN;
        private double _MaxHysteresisError = Double.NaN;

        /// <summary>
        /// Both calculation choices start as None and are replaced in Initialize, where a global
        /// setting other than None wins over the device-specific default in GlobalParam.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.None;
        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue =
            CalculationMethodAboutNotTappedReadingError.None;
        /// <summary>
        /// The check flags mirror the calibration item settings and are overwritten by
        /// InitialCalibrationItems; these values only hold until that runs.
        /// </summary>
        private bool _IsCheckReadingError = false;
        private bool _IsCheckHysteresisError = false;
        private bool _IsCheckTappedChanges = true;

        /// <summary>
        /// The three pass flags start true and are combined into _isCalibrationDataPass whenever
        /// any of their setters runs, so a fresh object reports calibration data as passing until
        /// CalculateAllSetpointsError compares real maxima.
        /// </summary>
        private bool _IsReadingErrorPass = true;
        private bool _IsTappedErrorPass = true;
        private bool _IsHysteresisErrorPass = true;
        private bool _isCalibrationDataPass = true;
        /// <summary>
        /// Unknown stays here until one of the three pass flags is set; SetIsCalibrationDataPass
        /// then always chooses Pass or UnPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        /// <summary>
        /// The three computed items start InCalibration, meaning not yet judged, while zero error
        /// and indicator smoothness start as Pass so a fresh object does not fail on them before
        /// their wrappers are evaluated.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Set at the end of InitialCalibrationItems to true when either visual wrapper has its
        /// check enabled.
        /// </summary>
        private bool _IsCheckOneOfIndicatorSmothnessAndZeroError = false;
        #endregion

        #region property
        /// <summary>
        /// Chosen once by the parameterized constructor; the parameterless constructor leaves it
        /// false, so such an object reads Resolution2, Range2, Points2 and Cycles2. Every
        /// range-dependent lookup in this class branches on it.
        /// </summary>
        public bool IsHigh { get; private set; }

        /// <summary>
        /// Digit count comes from resolution times estimated accuracy, rounded to 7 places first so
        /// floating-point noise in the product does not inflate the count. A UUTInfo of any other
        /// type yields 0. The product always uses EstimatedAccuracy, even when IsHigh is false and
        /// Resolution2 is the factor.
        /// </summary>
        public int UUTDataDigits
        {
            get
            {
                var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                if (ti == null) return 0;
                double res = IsHigh ? ti.Resolution : ti.Resolution2;
                return Cal2.Util.DecimalDigitsRound.GetDataDigits(Math.Round(res * ti.EstimatedAccuracy, 7));
            }
        }

        /// <summary>
        /// The same row objects also appear in the SetPointDataList of the matching SetPointResult
        /// entry, so editing a row here changes what the per-point results calculate from.
        /// </summary>
        public ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData> PressureData
        {
            get { return _PressureData; }
            set { SetPropertyValue(ref _PressureData, value, "PressureData"); }
        }

        /// <summary>
        /// Built by InitilizeGroupedTestDataList; its backing field is not serialized, so after
        /// deserialization the view is null until that method runs again.
        /// </summary>
        public ListCollectionView GroupedTestDataList { get { return _GroupedTestDataList; } set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); } }

        /// <summary>
        /// One entry per calibration point, in profile order, each owning that point's rows for
        /// every cycle.
        /// </summary>
        public ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set { SetPropertyValue(ref _SetPointResult, value, "SetPointResult"); }
        }

        /// <summary>
        /// The setter first marks the symbol handler unavailable so stale sign handling is not
        /// applied; CalculateAllSetpointsError re-enables it after a fresh maximum. Both strings
        /// are set before SetPropertyValue, so listeners of MaxReadingError see them already
        /// updated.
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                MaxReadingErrorSymbolHandler.IsAvailable = false;
                // NaN is the cleared state written by Clear and Calculate; it needs no UUTInfo,
                // which is why clearing works before the device info is cast.
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    // This branch casts without a null check, so a non-NaN value needs a
                    // PressureRegulatorWithFlowmeterInfo in UUTInfo.
                    var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    double res = IsHigh ? ti.Resolution : ti.Resolution2;
                    PressureRange range = IsHigh ? ti.Range : ti.Range2;
                    // Unlike the hysteresis and tapped strings, this one is formatted with
                    // UUTDecimalDigits and an explicit plus sign for positive values.
                    MaxReadingErrorStr = GetBindingValueWithPlusSign(value, UUTDecimalDigits, range.Unit.ToString());
                    // The percentage uses the span of the selected range.
                    MaxReadingErrorPercentStr = (value / Math.Abs(range.Up.P - range.Down.P) * 100).Round(2);
                }
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }

        /// <summary>
        /// Created lazily, and wired to this object only while its Source is empty; the two string
        /// properties are registered once per handler instance, because Source is set in the same
        /// step.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                if (_MaxReadingErrorSymbolHandler == null)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }

                if (_MaxReadingErrorSymbolHandler.Source == null)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorPercentStr);
                }
                return _MaxReadingErrorSymbolHandler;
            }
            // Assigning a new handler leaves its Source as given; if it is null, the next read
            // attaches this object and registers the properties.
            set { SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => MaxReadingErrorSymbolHandler); }
        }
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr"); }
        }

        public double MaxTappedChanges
        {
            get { return _MaxTappedChanges; }
            set
            {
                // NaN clears both strings to "/" without touching UUTInfo, matching the
                // reading-error setter.
                if (Double.IsNaN(value))
                {
                    MaxTappedChangesStr = "/";
                    MaxTappedChangesPercentStr = "/";
                }
                else
                {
                    var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    double res = IsHigh ? ti.Resolution : ti.Resolution2;
                    PressureRange range = IsHigh ? ti.Range : ti.Range2;
                    // The tapped maximum is rounded through the resolution and estimated accuracy
                    // of the selected range, and written without a sign prefix; the unit is
                    // appended directly with no space.
                    string str = DecimalDigitsRound.RoundDataByResolution(value, res, ti.EstimatedAccuracy);
                    MaxTappedChangesStr = String.Format("{0}{1}", str, range.Unit);
                    // Percent of span, computed the same way as for the reading error: 0.01 on a 0
                    // to 2 range gives 0.5.
                    MaxTappedChangesPercentStr = (value / Math.Abs(range.Up.P - range.Down.P) * 100).Round(2);
                }
                SetPropertyValue(ref _MaxTappedChanges, value, "MaxTappedChanges");
            }
        }
        public string MaxTappedChangesStr
        {
            get { return _MaxTappedChangesStr; }
            set { SetPropertyValue(ref _MaxTappedChangesStr, value, "MaxTappedChangesStr"); }
        }
        public string MaxTappedChangesPercentStr
        {
            get { return _MaxTappedChangesPercentStr; }
            set { SetPropertyValue(ref _MaxTappedChangesPercentStr, value, "MaxTappedChangesPercentStr"); }
        }

        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                // Same pattern as MaxTappedChanges: NaN shows "/", otherwise the value is rounded
                // by resolution and estimated accuracy and the unit appended.
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    double res = IsHigh ? ti.Resolution : ti.Resolution2;
                    PressureRange range = IsHigh ? ti.Range : ti.Range2;
                    string str = DecimalDigitsRound.RoundDataByResolution(value, res, ti.EstimatedAccuracy);
                    MaxHysteresisErrorStr = String.Format("{0}{1}", str, range.Unit);
                    // Percent of the selected range's span, rounded to two decimals.
                    MaxHysteresisErrorPercentStr = (value / Math.Abs(range.Up.P - range.Down.P) * 100).Round(2);
                }
                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr"); }
        }

        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr"); }
        }

        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                // NaN means the reading-error item is not active, as set by
                // CalculateToleranceOfPressureData, and shows as "/".
                if (Double.IsNaN(value))
                    ToleranceOfReadingStr = "/";
                else
                {
                    var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    PressureRange range = IsHigh ? ti.Range : ti.Range2;
                    // The tolerance is shown with a ± prefix and padded to UUTDataDigits, which
                    // derives from resolution times estimated accuracy rather than from
                    // UUTDecimalDigits used by the maximum string.
                    ToleranceOfReadingStr = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDataDigits) +
                                            range.Unit;
                }
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set
            {
                // Shown as "/" when tapped changes are not calibrated or the reading tolerance it
                // derives from is NaN.
                if (Double.IsNaN(value))
                    ToleranceOfTappedChangesStr = "/";
                else
                {
                    var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    PressureRange range = IsHigh ? ti.Range : ti.Range2;
                    // No ± prefix here, unlike the reading tolerance; the comparison against it in
                    // CalculateAllSetpointsError uses the absolute maximum.
                    ToleranceOfTappedChangesStr = DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDataDigits) +
                                            range.Unit;
                }


                SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges");
            }
        }

        public string ToleranceOfTappedChangesStr
        {
            get { return _ToleranceOfTappedChangesStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfTappedChangesStr, value, "ToleranceOfTappedChangesStr");
            }
        }

        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                // NaN appears when hysteresis is Unknown or NotCalibration, or when the reading
                // tolerance it copies is NaN.
                if (Double.IsNaN(value))
                    ToleranceOfHysteresisErrorStr = "/";
                else
                {
                    var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    PressureRange range = IsHigh ? ti.Range : ti.Range2;
                    // Formatted like the tapped tolerance: padded to UUTDataDigits, unit appended,
                    // no sign.
                    ToleranceOfHysteresisErrorStr = DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDataDigits) +
                                            range.Unit;
                }

                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }

        /// <summary>
        /// These three messages are plain auto-properties without change notification;
        /// CalculateAllSetpoints sets them to "/" and CalculateAllSetpointsError to a pass text or
        /// a tolerance and maximum summary.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }
        public string HysteresisErrorResultMessage { get; set; }
        public string TappedChangesResultMessage { get; set; }

        /// <summary>
        /// A new list is built on every read from the five current statuses, so it never goes stale
        /// but also cannot be edited to change them. Calculate and IsPass judge the overall result
        /// from it.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>
                {
                    TestItemOfIsPassZeroError,
                    TestItemOfReadingError,
                    TestItemOfHysteresisError,
                    TestItemOfTappedChanges,
                    TestItemOfIndicatorSmothness
                };
            }
        }
        /// <summary>
        /// Only the two items that are set through TestResultItemWithBool wrappers rather than
        /// computed from pressure readings.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>
                {
                    TestItemOfIsPassZeroError,
                    TestItemOfIndicatorSmothness
                };
            }
        }
        /// <summary>
        /// Read by CalculateSingleSetPoint: CalculationMethod.UUT takes the nominal set point as
        /// the reference instead of the measured reference values.
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set
            {
                SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod");
            }
        }
        /// <summary>
        /// CalibratorValue makes CalculateSingleSetPoint and the repeatability export leave the
        /// not-tapped readings out of the reading error and the data set.
        /// </summary>
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set
            {
                SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue");
            }
        }

        /// <summary>
        /// Set true unconditionally by InitialCalibrationItems; the hysteresis and tapped flags
        /// follow their calibration item settings.
        /// </summary>
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set
            {
                SetPropertyValue(ref _IsCheckReadingError, value,
                    "IsCheckReadingError");
            }
        }
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set
            {
                SetPropertyValue(ref _IsCheckHysteresisError, value,
                    "IsCheckHysteresisError");
            }
        }
        public bool IsCheckTappedChanges
        {
            get { return _IsCheckTappedChanges; }
            set
            {
                SetPropertyValue(ref _IsCheckTappedChanges, value,
                   "IsCheckTappedChanges");
            }
        }

        /// <summary>
        /// The setter stores the value before calling SetIsCalibrationDataPass, so the
        /// recombination reads the new value; the same order holds in the two setters below.
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set
            {

                SetPropertyValue(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
                SetIsCalibrationDataPass();
            }
        }
        public bool IsTappedErrorPass
        {
            get { return _IsTappedErrorPass; }
            set
            {
                SetPropertyValue(ref _IsTappedErrorPass, value, "IsTappedErrorPass");
                SetIsCalibrationDataPass();
            }
        }
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
                SetIsCalibrationDataPass();
            }
        }
        /// <summary>
        /// Written by SetIsCalibrationDataPass; assigning it directly does not update
        /// IsCalibrationDataPassStatus.
        /// </summary>
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass");
            }
        }

        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set
            {
                // The extra argument passed to SetPropertyValue here and in the test item setters
                // is handled by the base class.
                SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }

        public void SetIsCalibrationDataPass()
        {
            // All three must hold: with hysteresis and tapped passing but reading error failing,
            // the result is false and the status becomes UnPass.
            IsCalibrationDataPass = IsHysteresisErrorPass && IsTappedErrorPass && IsReadingErrorPass;
            if (IsCalibrationDataPass)
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            else
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
        }

        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // The cascade below runs only when SetPropertyValue reports the value changed, so
                // re-assigning NotCalibration does not touch the other two items again.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    // Without reading-error data there is nothing to derive hysteresis or tapped
                    // changes from, so both are switched off too; setting them back is not
                    // cascaded the other way.
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// A new wrapper is built on every read, holding a copy of the current status with no
        /// binding back; it is used only as input to GetCalItemSettingTxt in the failure messages.
        /// The two accessors below work the same way.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = TestItemOfReadingError };
            }
        }

        public CalibrationRecordTestItemStatus TestItemOfTappedChanges
        {
            get { return _TestItemOfTappedChanges; }
            set
            {
                SetPropertyValue(ref _TestItemOfTappedChanges, value, "TestItemOfTappedChanges", true);
            }
        }

        public TestResultItemWithBool TestItemOfTappedChangesWithCode
        {
            get
            {
                return new TestResultItemWithBool("TappedChanges") { TestItemStatus = TestItemOfTappedChanges };
            }
        }

        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError") { TestItemStatus = TestItemOfHysteresisError };
            }
        }

        public CalibrationRecordTestItemStatus TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set
            {
                SetPropertyValue(ref _TestItemOfIsPassZeroError, value, "TestItemOfIsPassZeroError", true);
            }
        }

        /// <summary>
        /// Cached wrapper for the zero-error item; it carries its own IsCheck, IsPass and
        /// AdditionalNote used in Calculate's messages.
        /// </summary>
        private TestResultItemWithBool _TestItemOfIsPassZeroErrorWithCode;

        public TestResultItemWithBool TestItemOfIsPassZeroErrorWithCode
        {
            get
            {
                // Created once on first read with IsCheck on and IsPass derived from the current
                // status, and bound so the property's status flows into the wrapper.
                return _TestItemOfIsPassZeroErrorWithCode ??
                    (_TestItemOfIsPassZeroErrorWithCode = (new TestResultItemWithBool("ZeroError") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIsPassZeroError) })
                    .TestItemStatusBinding(() => TestItemOfIsPassZeroError) as TestResultItemWithBool);
            }
            set
            {
                // A replaced wrapper is reverse-bound only when SetPropertyValue reports a change,
                // so its status flows back into TestItemOfIsPassZeroError; ImportOtherItemTestData
                // relies on this.
                if (SetPropertyValue(ref _TestItemOfIsPassZeroErrorWithCode, value, () => TestItemOfIsPassZeroErrorWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfIsPassZeroError);
                }
            }
        }
        /// <summary>
        /// 进行押玳为0测试
        /// </summary>
        /// <returns>没有不通过则返回true,有不通过则返回false</returns>
        public bool DoIsPassZeroError()
        {
            // NotCalibration counts as passing and leaves the wrapper alone, so a disabled item
            // never adds a failure message.
            if (TestItemOfIsPassZeroError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                // The wrapper's status is copied into the property before the check, so the
                // property and the wrapper agree after every evaluation.
                TestItemOfIsPassZeroError = TestItemOfIsPassZeroErrorWithCode.TestItemStatus;
                return TestItemOfIsPassZeroErrorWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        public CalibrationRecordTestItemStatus TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicatorSmothness, value, "TestItemOfIndicatorSmothness", true);
            }
        }

        /// <summary>
        /// Cached wrapper for indicator smoothness, built and bound the same way as the zero-error
        /// wrapper.
        /// </summary>
        private TestResultItemWithBool _TestItemOfIndicatorSmothnessWithCode;

        public TestResultItemWithBool TestItemOfIndicatorSmothnessWithCode
        {
            get
            {
                // First read creates it with IsCheck on and IsPass taken from
                // TestItemOfIndicatorSmothness.
                return _TestItemOfIndicatorSmothnessWithCode ??
                    (_TestItemOfIndicatorSmothnessWithCode = (new TestResultItemWithBool("IndicatorSmothness") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIndicatorSmothness) })
                    .TestItemStatusBinding(() => TestItemOfIndicatorSmothness) as TestResultItemWithBool);
            }
            set
            {
                // A replaced wrapper feeds its status back into TestItemOfIndicatorSmothness
                // through the reverse binding.
                if (SetPropertyValue(ref _TestItemOfIndicatorSmothnessWithCode, value, () => TestItemOfIndicatorSmothnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfIndicatorSmothness);
                }
            }
        }
        /// <summary>
        /// 进行指针顺滑测试
        /// </summary>
        /// <returns>没有不通过则返回true,有不通过则返回false</returns>
        public bool DoIndicatorSmothness()
        {
            // Returns true without evaluating when the item is NotCalibration; otherwise the
            // wrapper's status decides and is copied into the property.
            if (TestItemOfIndicatorSmothness == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfIndicatorSmothness = TestItemOfIndicatorSmothnessWithCode.TestItemStatus;
                return TestItemOfIndicatorSmothnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// Derived from the two wrappers' IsCheck values in InitialCalibrationItems rather than
        /// kept in sync automatically.
        /// </summary>
        public bool IsCheckOneOfIndicatorSmothnessAndZeroError
        {
            get { return _IsCheckOneOfIndicatorSmothnessAndZeroError; }
            set { SetPropertyValue(ref _IsCheckOneOfIndicatorSmothnessAndZeroError, value, "IsCheckOneOfIndicatorSmothnessAndZeroError"); }
        }
        public List<OverPressureInfo> OverPressureRecord { get { return _OverPressureRecord; } set { SetPropertyValue(ref _OverPressureRecord, value, () => OverPressureRecord); } }
        #endregion
        #region field_defined
        private string _MaxReadingErrorStr;
        private string _MaxReadingErrorPercentStr;

        private string _MaxTappedChangesStr;
        private string _MaxTappedChangesPercentStr;

        private string _MaxHysteresisErrorStr;
        private string _MaxHysteresisErrorPercentStr;

        private double _ToleranceOfReading;
        private string _ToleranceOfReadingStr;

        private double _ToleranceOfTappedChanges;
        private string _ToleranceOfTappedChangesStr;

        private double _ToleranceOfHysteresisError;
        private string _ToleranceOfHysteresisErrorStr;

        private ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData> _PressureData;

        /// <summary>
        /// Excluded from serialization; InitilizeGroupedTestDataList rebuilds it from PressureData.
        /// </summary>
        [NonSerialized] private ListCollectionView _GroupedTestDataList;
        private ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult> _SetPointResult;

        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;

        private List<OverPressureInfo> _OverPressureRecord;
        #endregion

        /// <summary>
        /// Leaves IsHigh false, so Initialize and every later calculation use the second range of
        /// the device info and profile.
        /// </summary>
        public InnerDevice_PressureGauge_TestData()
        {
            Initialize();
        }

        public InnerDevice_PressureGauge_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy, bool isHigh)
            : base(uutInfo, profile, accuracy)
        {
            // IsHigh must be set before Initialize, because InitilizeProfile picks the resolution,
            // points and cycles by it.
            IsHigh = isHigh;
            Initialize();
        }

        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // A null argument or one of another test data type is ignored without change.
            if (testdata == null)
                return;
            var pduTestData = testdata as InnerDevice_PressureGauge_TestData;
            if (pduTestData != null)
            {
                // The other object's wrappers are assigned through the setters, so the same
                // wrapper objects are then shared and reverse-bound into this object's zero-error
                // and smoothness statuses.
                TestItemOfIsPassZeroErrorWithCode = pduTestData.TestItemOfIsPassZeroErrorWithCode;
                TestItemOfIndicatorSmothnessWithCode = pduTestData.TestItemOfIndicatorSmothnessWithCode;
            }
        }

        public override void InitialCalibrationItems(ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            // Passing isNew false keeps any Pass or UnPass already stored for hysteresis and
            // tapped changes when the settings still ask for calibration.
            InitialCalibrationItems(false, calItemsSetting);
        }
        public void InitialCalibrationItems(bool isNew, ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            CalibrationItem item = null;
            // Items are matched by code; when a setting with that code is absent, the check flag
            // and status keep their current values.
            item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null)
            {
                // When the setting asks for calibration, the status is reset to InCalibration only
                // if the object is new or has no verdict yet. Example: isNew false with a stored
                // Pass keeps Pass; a stored Unknown becomes InCalibration.
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    // Any other selected status, such as NotCalibration, is parsed from its ID and
                    // copied into the item, and the check is turned off.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // Tapped changes follow the same rules as hysteresis above.
            item = calItemsSetting.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckTappedChanges = true;
                    if (isNew || (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckTappedChanges = false;
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }


            // The visual wrappers read their own entries from the same settings through their
            // Initialize method.
            TestItemOfIndicatorSmothnessWithCode.Initialize(calItemsSetting);
            TestItemOfIsPassZeroErrorWithCode.Initialize(calItemsSetting);
            // Reading error is always calibrated here, regardless of the settings; since it is set
            // to InCalibration, the NotCalibration cascade in its setter does not fire.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;
            IsCheckOneOfIndicatorSmothnessAndZeroError = TestItemOfIndicatorSmothnessWithCode.IsCheck || TestItemOfIsPassZeroErrorWithCode.IsCheck;
        }

        public override void Initialize()
        {
            // Clear runs before the profile is built; on first construction the collections are
            // still null, so it only resets the maxima, tolerances and statuses, each through its
            // NaN path.
            base.Initialize();
            Clear();
            // A global method other than None overrides the device-specific default for pressure
            // regulators with flowmeter.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.None ? GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            this.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.None ? GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue : GlobalParam.Instance.CalculationMethodAboutNotTappedValue;
            InitilizeProfile();
            // The grouped view is built last because it needs the PressureData created by
            // InitilizeProfile.
            InitilizeGroupedTestDataList();
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Without device info nothing is built, leaving SetPointResult and PressureData as
            // they were.
            if (UUTInfo == null) return;
            var info = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // The estimated accuracy of the selected range is reset to the global default each
            // time the profile is initialized, replacing any earlier value.
            if (IsHigh)
            {
                info.EstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;
                UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution * info.EstimatedAccuracy, 7));
            }
            else
            {
                info.EstimatedAccuracy2 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;
                UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution2 * info.EstimatedAccuracy2, 7));
            }
            // Reference values keep one more decimal than UUT readings; with UUTDecimalDigits 2,
            // references round to 3 places.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            // Both collections are replaced, so rows and readings from an earlier build are
            // discarded.
            SetPointResult =
                new ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult>();
            PressureData =
                new ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData>();
            if (Profile != null && Profile.Points != null)
            {
                ObservableCollection<CalibrationPointInfo> points;
                int cycles = 0;
                if (IsHigh)
                {
                    points = Profile.Points;
                    cycles = Profile.Cycles;
                }
                else
                {
                    // For the second range Profile must be a
                    // PressureRegulatorWithFlowmeterCalibrationProfile; a missing Points2 becomes
                    // an empty list, which builds no rows.
                    var profile = Profile as PressureRegulatorWithFlowmeterCalibrationProfile;
                    if (profile.Points2 == null)
                    {
                        profile.Points2 = new ObservableCollection<CalibrationPointInfo>();
                    }
                    points = profile.Points2;
                    cycles = profile.Cycles2;
                }
                // Example: 3 points and 2 cycles give 3 entries in SetPointResult, each with 2
                // rows, and 6 rows in PressureData.
                for (int i = 0; i < points.Count; i++)
                {
                    PressureRegulatorWithFlowmeterSetPointFinalResult spdata =
                        new PressureRegulatorWithFlowmeterSetPointFinalResult(this);

                    for (int ii = 0; ii < cycles; ii++)
                    {
                        RoundTripPressureRegulatorWithFlowmeterSetPointData sp =
                            new RoundTripPressureRegulatorWithFlowmeterSetPointData(true);
                        sp.TestData = this;
                        sp.CycleIndex = ii;
                        sp.SequenceNumber = i + 1;
                        sp.SetPoint = points[i].SetPoint;
                        // When asked, both reference values start at the nominal set point, so the
                        // reference columns are prefilled before anything is measured.
                        if (isInitilizeRefValue)
                        {
                            sp.AscRefValue = points[i].SetPoint;
                            sp.DescRefValue = points[i].SetPoint;
                        }
                        sp.CalibrationPoint = points[i];
                        // The same row object goes into the point's list and the flat list; the
                        // two collections are two views of one set of rows.
                        spdata.SetPointDataList.Add(sp);
                        PressureData.Add(sp);
                    }

                    spdata.SetPoint = points[i].SetPoint;
                    spdata.CalibrationPoint = points[i];
                    SetPointResult.Add(spdata);
                }
                // Set points are rounded through the profile against this object, then the results
                // are numbered in order.
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);
                SequencingService.SetCollectionSequence(SetPointResult);
            }
        }

        public void InitilizeGroupedTestDataList()
        {
            // Does nothing until InitilizeProfile has created PressureData.
            if (PressureData == null) return;
            // Rows are grouped by their CycleNumber property, giving one group per cycle.
            GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        #region public function
        public override void Clear()
        {
            // Statuses return to not judged and the failure text is emptied before values are
            // wiped.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // A chained assignment runs each setter with NaN, which also sets every display string
            // to "/".
            MaxTappedChanges = MaxHysteresisError = MaxReadingError = ToleranceOfTappedChanges = ToleranceOfHysteresisError = ToleranceOfReading =Double.NaN;
            if (SetPointResult != null)
            {
                // Existing rows are cleared in place, so the collections and their order stay
                // intact.
                foreach (var item in SetPointResult)
                    item.ClearTestData();
            }
            if (PressureData != null)
            {
                foreach (var data in PressureData)
                {
                    data.ClearTestData();
                }
            }
        }

        public override bool IsValidData()
        {
            // No points means no data to judge, so the data counts as invalid.
            if (SetPointResult == null || SetPointResult.Count == 0) return false;
            // When the visual items fail, the readings are not required and the data counts as
            // valid; GetIsVisualTestItemPass is provided by the base class.
            if (!GetIsVisualTestItemPass()) return true;
            foreach (var spdata in SetPointResult)
            {
                // Every point needs at least one row, and every row has to pass its own ValidData
                // check.
                if (spdata.SetPointDataList == null || spdata.SetPointDataList.Count == 0) return false;
                foreach (var data in spdata.SetPointDataList)
                {
                    if (data.ValidData() == false )
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override bool Calculate()
        {
            StringBuilder sb = new StringBuilder();
            // Aggregates are reset first so a run with incomplete data leaves them at NaN and "/"
            // instead of old values.
            MaxTappedChanges = MaxHysteresisError = MaxReadingError = ToleranceOfTappedChanges = ToleranceOfHysteresisError = ToleranceOfReading=Double.NaN;
            if (TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIsPassZeroError())
                {
                    // Each failed visual item adds one localized line built from its wrapper's
                    // setting text and additional note.
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROERRORUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIsPassZeroErrorWithCode, true)) + TestItemOfIsPassZeroErrorWithCode.AdditionalNote);
                }
            }
            if (TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIndicatorSmothness())
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATORSMOTHNESSUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIndicatorSmothnessWithCode, true)) + TestItemOfIndicatorSmothnessWithCode.AdditionalNote);
                }
            }
            // The reading-error branch covers hysteresis and tapped changes too, since
            // CalculateAllSetpointsError judges all three.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                sb.AppendLine(CalculateAllSetpoints());
            }
            NoPassContent = sb.ToString();
            // Only Pass and NotCalibration count as success, so an item left InCalibration by
            // incomplete data makes the result UnPass.
            bool re = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
            if (re)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return re;
        }

        public override bool GetIsDataCalcPass()
        {
            // Only the three computed items are checked here, and InCalibration is accepted as
            // well, so unfinished data is not a calculation failure; UnPass or Unknown in any of
            // them makes it false.
            var re = (new List<CalibrationRecordTestItemStatus>
                    {
                        TestItemOfReadingError, 
                        TestItemOfTappedChanges, 
                        TestItemOfHysteresisError }) 
                    .All(b => b == CalibrationRecordTestItemStatus.Pass 
                        || b == CalibrationRecordTestItemStatus.NotCalibration 
                        || b == CalibrationRecordTestItemStatus.InCalibration);
            return re;
        }

        public override void AssignmentData()
        {
            var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // A zero estimated accuracy is replaced by the global default before rows round their
            // values; this checks EstimatedAccuracy only, not EstimatedAccuracy2.
            if (ti.EstimatedAccuracy == 0)
                ti.EstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;
            // With no results built there are no rows to assign.
            if (SetPointResult == null) return;
            foreach (PressureRegulatorWithFlowmeterSetPointFinalResult spdata in this.SetPointResult)
            {
                foreach (
                    RoundTripPressureRegulatorWithFlowmeterSetPointData spData in
                        spdata.SetPointDataList)
                {
                    // Each row converts its own entered values; this overload does not parse the
                    // strings itself.
                    spData.AssignmentData();
                }
            }
        }

        public override void AssignmentData(SetPointDataBase setPointData)
        {
            var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // Resolution follows IsHigh, while the estimated accuracy used for rounding is always
            // EstimatedAccuracy.
            var res = IsHigh ? ti.Resolution : ti.Resolution2;
            if (ti.EstimatedAccuracy == 0)
                ti.EstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;
            if (setPointData is RoundTripPressureRegulatorWithFlowmeterSetPointData)
            {
                var spData = setPointData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
                double d = Double.NaN;
                // Double.TryParse uses the current culture; text that fails to parse, including an
                // empty box, becomes NaN.
                if (Double.TryParse(spData.AscRefValueString, out d))
                {
                    spData.IsInvalidData = false;
                    // Reference values use round-half-up to ReferenceDecimalDigits, while the four
                    // gauge readings below are rounded by resolution and estimated accuracy.
                    spData.AscRefValue = d.RoundDouble45(ReferenceDecimalDigits);
                }
                else spData.AscRefValue = Double.NaN;
                if (Double.TryParse(spData.DescRefValueString, out d))
                {
                    spData.IsInvalidData = false;
                    spData.DescRefValue = d.RoundDouble45(ReferenceDecimalDigits);
                }
                else spData.DescRefValue = Double.NaN;
                if (Double.TryParse(spData.AscNotTappedValueString, out d))
                {
                    spData.IsInvalidData = false;
                    // The not-tapped and tapped readings share one rounding rule, so all four
                    // readings are on the same resolution grid.
                    spData.AscNotTappedValue = d.RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);
                }
                else
                    spData.AscNotTappedValue = Double.NaN;

                if (Double.TryParse(spData.DescNotTappedValueString, out d))
                {
                    spData.IsInvalidData = false;
                    spData.DescNotTappedValue = d.RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);
                }
                else spData.DescNotTappedValue = Double.NaN;

                if (Double.TryParse(spData.AscTappedValueString, out d))
                {
                    spData.IsInvalidData = false;
                    spData.AscTappedValue = d.RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);
                }
                else spData.AscTappedValue = Double.NaN;

                if (Double.TryParse(spData.DescTappedValueString, out d))
                {
                    spData.IsInvalidData = false;
                    spData.DescTappedValue = d.RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);

                }
                else spData.DescTappedValue = Double.NaN;

                // Each successful parse clears IsInvalidData and nothing here sets it, so the
                // "---" marker is written only when the row entered already flagged invalid and
                // none of the six strings parsed.
                if (spData.IsInvalidData)
                {
                    spData.AscNotTappedValueString = spData.AscRefValueString = spData.AscTappedValueString = spData.DescNotTappedValueString = spData.DescRefValueString = spData.DescTappedValueString = "---";
                }
            }
        }

        public string CalculateAllSetpoints()
        {
            string result = string.Empty;
            // Tolerances are computed before the validity check so the tolerance strings are
            // current even when the points cannot be evaluated.
            CalculateToleranceOfPressureData();

            // An empty PressureData counts as incomplete, so no verdict is reached without rows.
            bool allPointsValid = PressureData.Count > 0
                 && PressureData.All(spData => spData.ValidData());
            if (allPointsValid)
            {
                foreach (var spData in this.SetPointResult)
                {
                    // Per-point results are computed first, because CalculateAllSetpointsError
                    // reads their maxima and pass flags.
                    spData.Calculate();
                }
                Profile.RoundSetPoint(SetPointResult.Select(t => t.CalibrationPoint), this);
                result = CalculateAllSetpointsError();
            }
            else
            {
                // With incomplete rows every active item returns to not judged and all messages
                // show "/"; items set to NotCalibration keep that status, and the returned text is
                // empty.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                HysteresisErrorResultMessage = TappedChangesResultMessage = ReadingErrorResultMessage = "/";

            }
           
            return result;
        }

        private string CalculateAllSetpointsError()
        {
            // Tolerances are recomputed here too, because CalculateSingleSetPoint calls this
            // method directly after each row.
            CalculateToleranceOfPressureData();
            StringBuilder sb = new StringBuilder();
            bool b = false;

            // GetAbsMaxValue picks the result of largest magnitude across all points and sets b
            // through the ref argument; the symbol handler is applied only when b comes back true.
            MaxReadingError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(
                SetPointResult.Select(spdData => spdData.MaxReadingError).ToList(), ref b);
            if (b)
            {
                // Order matters: the MaxReadingError setter above has just turned the handler off,
                // so it is turned on here after the new value is in place.
                MaxReadingErrorSymbolHandler.IsAvailable = true;
                MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
            }
            // Each item's status comes from the per-point pass flags, while the Is*Pass flags
            // below compare the overall maximum with the overall tolerance, so the two judgments
            // are separate.
            bool allReadingErrorsPass = SetPointResult.All(spData => spData.IsReadingErrorPass);
            if (allReadingErrorsPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                // The formatted strings are read after the setters above ran, so the message shows
                // the new maximum and tolerance.
                string maxReadingErrorStr = MaxReadingErrorStr;
                string toleranceOfReadingStr = ToleranceOfReadingStr;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE");
                ReadingErrorResultMessage += ":" + toleranceOfReadingStr + "  ";
                ReadingErrorResultMessage += LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR");
                ReadingErrorResultMessage += ":" + maxReadingErrorStr;

                sb.AppendLine(string.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT")
                        , toleranceOfReadingStr
                        , maxReadingErrorStr
                        , GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));

            }
            // Hysteresis is skipped entirely when not calibrated, so its maximum stays NaN and its
            // status stays NotCalibration.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxHysteresisError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(
                    SetPointResult.Select(spdData => spdData.MaxHysteresisError).ToList());
                bool allHysteresisErrorsPass = SetPointResult.All(spData => spData.IsHysteresisErrorPass);
                if (allHysteresisErrorsPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;

                    // The locals keep reading-error names but hold the hysteresis maximum and
                    // tolerance strings.
                    string maxReadingErrorStr = MaxHysteresisErrorStr;
                    string toleranceOfReadingStr = ToleranceOfHysteresisErrorStr;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE");
                    HysteresisErrorResultMessage += ":" + toleranceOfReadingStr + "  ";
                    HysteresisErrorResultMessage += LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR");
                    HysteresisErrorResultMessage += ":" + maxReadingErrorStr;

                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORINFO_WITHTEXT"), toleranceOfReadingStr, maxReadingErrorStr, GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true)));

                }
            }
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The tapped maximum is taken from each point's MaxTappingError.
                MaxTappedChanges = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(
                    SetPointResult.Select(spdData => spdData.MaxTappingError).ToList());
                bool allTappedErrorsPass = SetPointResult.All(spData => spData.IsTappedErrorPass);
                if (allTappedErrorsPass)
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Pass;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.UnPass;

                    string maxReadingErrorStr = MaxTappedChangesStr;
                    string toleranceOfReadingStr = ToleranceOfTappedChangesStr;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE");
                    TappedChangesResultMessage += ":" + toleranceOfReadingStr + "  ";
                    TappedChangesResultMessage += LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR");
                    TappedChangesResultMessage += ":" + maxReadingErrorStr;
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TAPPEDMAXERRORINFO_WITHTEXT"), toleranceOfReadingStr, maxReadingErrorStr, GetCalItemSettingTxt(TestItemOfTappedChangesWithCode, true)));
                }
            }
            // Each pass flag is updated only when its maximum is a number, so a skipped item
            // leaves its flag as it was; each update recombines IsCalibrationDataPass. Example:
            // tolerance 0.05 and maximum -0.04 pass, since 0.04 is at most 0.05.
            if (!Double.IsNaN(MaxReadingError))
                IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            if (!Double.IsNaN(MaxHysteresisError))
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            if (!Double.IsNaN(MaxTappedChanges))
                IsTappedErrorPass = Math.Abs(MaxTappedChanges) <= ToleranceOfTappedChanges;

            return sb.ToString();
        }

        public void ApplyNumericalSymbolSettings()
        {
            // CanProcess and Process are called with null; processing runs only when the handler
            // allows it.
            if (MaxReadingErrorSymbolHandler.CanProcess(null))
            {
                MaxReadingErrorSymbolHandler.Process(null);
            }
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool b = false;
            // TestItemStatusList is rebuilt on each access in this loop; the first status that is
            // neither NotCalibration nor Pass stops the scan and marks failure.
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration &&
                    TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    b = true;
                    break;
                }
            }

            // Same rule as Calculate, without recalculating anything; the verdict is also stored
            // in TestResult.
            TestResult = b ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        public override string GetNoPassItem()
        {
            // Holds the text built by the last Calculate, or an empty string after Clear.
            return NoPassContent;
        }

        public override void DataMapping()
        {
            // Restores the back-references from results and rows to this object on existing
            // collections; rows need it to reach the device info and tolerances.
            if (SetPointResult != null)
            {
                foreach (PressureRegulatorWithFlowmeterSetPointFinalResult spdata in this.SetPointResult)
                {
                    spdata.TestData = this;
                    foreach (
                        RoundTripPressureRegulatorWithFlowmeterSetPointData spData in
                            spdata.SetPointDataList)
                        spData.TestData = this;
                }
            }
        }

        /// <summary>
        /// 计算该项中由升压与降压误差中计算最大值的容差值
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            // The info cast is used only when reading error is active, so an inactive item does
            // not need UUTInfo.
            var info = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown
                && TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Rounded to 8 decimals to strip floating-point noise before comparisons and
                // formatting.
                ToleranceOfReading = Math.Round(info.GetInnerDeviceTolerance(true, IsHigh), 8);
            }
            else
            {
                ToleranceOfReading = Double.NaN;
            }

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown
                && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis uses the same limit as reading error, made positive. Both derived
                // tolerances come from ToleranceOfReading, so they are NaN whenever reading error
                // is Unknown or NotCalibration.
                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
            }
            else
            {
                ToleranceOfHysteresisError = Double.NaN;
            }

            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown
                && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Tapped changes get half the reading tolerance: 0.05 gives 0.025.
                ToleranceOfTappedChanges = Math.Round(ToleranceOfReading / 2, 8);
            }
            else
            {
                ToleranceOfTappedChanges = Double.NaN;
            }
        }
        /// <summary>
        /// 判断所有规程压力点、升压、降压回零、升压回校、降压回校是否都正常输入了压力数值
        /// </summary>
        /// <returns></returns>
        public bool IsValidPressureData()
        {
            // Every row in PressureData has to pass; an empty list gives true.
            return PressureData.All(spData => ValidSingleSetPoint(spData));
        }

        #region CalibrationData


        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            List<double> listData = new List<double>();
            // Only rows of exactly this type are inspected; any other type adds nothing to the
            // list.
            if (spData.GetType() == typeof(RoundTripPressureRegulatorWithFlowmeterSetPointData))
            {
                var data = spData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
                // Rows flagged invalid are treated as complete, so skipped rows do not block the
                // whole calculation.
                if (data.IsInvalidData)
                    return true;
                // The set point, ascending reference and ascending tapped reading are always
                // required.
                listData.Add(data.CalibrationPoint.SetPoint);
                listData.Add(data.AscRefValue);
                listData.Add(data.AscTappedValue);
                // Example: with tapped changes NotCalibration and hysteresis active, the set
                // point, both references and both tapped readings are required, but no not-tapped
                // readings.
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    listData.Add(data.AscNotTappedValue);
                }
                // Descending values are needed only for hysteresis, and the descending not-tapped
                // value only if tapped changes are active too.
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    listData.Add(data.DescRefValue);
                    listData.Add(data.DescTappedValue);
                    if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        listData.Add(data.DescNotTappedValue);
                    }
                }
            }
            return !PressureDataCalculator.ContainNaN(listData);
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // The row is not consulted; each point gets the device-level tolerance of the selected
            // range, the same value ToleranceOfReading holds before rounding.
            return ti.GetInnerDeviceTolerance(true, IsHigh);
        }



        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            if (spData.GetType() == typeof(RoundTripPressureRegulatorWithFlowmeterSetPointData))
            {
                var data = spData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
                // Null for IsValidData and Passed means not evaluated, as distinct from false.
                data.IsValidData = null;
                data.Passed = null;
                // All readings, derived errors and tolerances return to NaN so stale numbers
                // cannot feed a later calculation.
                data.DescRefValue = data.AscRefValue = Double.NaN;
                data.AscNotTappedValue = data.AscTappedValue = data.DescNotTappedValue = data.DescTappedValue = data.AscTappedChangeValue = data.DescTappedChangeValue = Double.NaN;
                data.ToleranceOfReading = data.ToleranceOfHysteresisError = data.ToleranceOfTappedChanges = Double.NaN;
                data.ReadingError = data.HysteresisError = data.TappedChanges = Double.NaN;
                data.ReadingErrorString = string.Empty;
            }
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            List<bool> retList = new List<bool>();
            // Rows of another type are reported as failed; when reading error is NotCalibration,
            // nothing is computed and the row counts as passing.
            if (spData.GetType() != typeof(RoundTripPressureRegulatorWithFlowmeterSetPointData))
                return false;
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            double res = IsHigh ? ti.Resolution : ti.Resolution2;
            // Unit, resolution, stop pin and range type all follow IsHigh, matching the range
            // whose readings the row holds.
            string unit = IsHigh ? ti.Range.Unit.ToString() : ti.Range2.Unit.ToString();
            var data = spData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
            bool stopPin = IsHigh ? ti.StopPin : ti.StopPin2;
            PressureRangeType rangeType = IsHigh ? ti.Range.RangeType : ti.Range2.RangeType;
            data.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            // The tolerance text is left empty for a vacuum range with stop pin at set point 0; in
            // all other cases it is "±" plus the padded tolerance.
            data.ToleranceOfReadingString = (stopPin && rangeType == PressureRangeType.Vacuum && data.SetPoint == 0) ? "" : "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(data.ToleranceOfReading, UUTDataDigits);
            data.ToleranceOfHysteresisError = Math.Abs(data.ToleranceOfReading);
            // Tapped tolerance is half the hysteresis tolerance and is NaN when tapped changes are
            // not judged.
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                data.ToleranceOfTappedChanges = Math.Round(data.ToleranceOfHysteresisError / 2, 8);
            else
                data.ToleranceOfTappedChanges = Double.NaN;
            bool calcMethodUTR = this.CalculationMethod == CalculationMethod.UUT;
            bool globCalValueBasedOnNotTappedValue =
              this.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.CalibratorValue;
            // Under the UUT method both directions are measured against the nominal set point,
            // which makes the reference difference in the hysteresis formula zero.
            var referenceValueForAsc = calcMethodUTR ?
            data.CalibrationPoint.SetPoint
                : data.AscRefValue;
            var referenceValueForDesc = calcMethodUTR ?
                data.CalibrationPoint.SetPoint
                : data.DescRefValue;
            // Profile must be a PressureCalibrationProfile here, since the altitude flag is read
            // without a null check.
            var profile = Profile as PressureCalibrationProfile;
            if (!profile.IsEnableAltitudeCorrection)
            {
                data.AltitudeCorrection = 0.0.RoundDouble(UUTDecimalDigits);
            }
            else
            {
                // The correction is evaluated at the mean of the two references. Example: 10.0
                // ascending and 10.2 descending give 10.1.
                data.AltitudeCorrection =
                profile.CalAltitudeDiffCorrectionValue((referenceValueForAsc + referenceValueForDesc) / 2, unit).RoundDouble(UUTDecimalDigits);
            }
            // The correction is stored numerically and as a string, both at UUTDecimalDigits.
            data.AltitudeCorrectionString = data.AltitudeCorrection.Round(UUTDecimalDigits);
            // With tapped changes off, only tapped readings exist, so the reading, tapped and
            // not-tapped errors of each direction share one value.
            if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Error is the tapped reading minus the rounded reference, rounded by resolution,
                // plus the altitude correction. Example: 10.03 against 10.000 with no correction
                // gives 0.03 before resolution rounding.
                data.AscReadingError = data.AscNotTappedReadingError = data.AscTappedReadingError = (data.AscTappedValue - referenceValueForAsc.RoundDouble(ReferenceDecimalDigits)).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy)
                +
                data.AltitudeCorrection;
                data.DescReadingError = data.DescNotTappedReadingError = data.DescTappedReadingError = (data.DescTappedValue - referenceValueForDesc.RoundDouble(ReferenceDecimalDigits)).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy)
                +
                data.AltitudeCorrection;
            }
            else
            {
                data.AscNotTappedReadingError = (data.AscNotTappedValue - referenceValueForAsc.RoundDouble(ReferenceDecimalDigits)).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy)
                +
                data.AltitudeCorrection;
                data.AscTappedReadingError = (data.AscTappedValue - referenceValueForAsc.RoundDouble(ReferenceDecimalDigits)).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy)
                +
                data.AltitudeCorrection;
                // Under CalibratorValue only the tapped error counts; otherwise whichever of the
                // not-tapped and tapped errors GetAbsMaxValue selects becomes the direction's
                // reading error.
                List<double> listAsc = !globCalValueBasedOnNotTappedValue
                    ? new List<double> { data.AscNotTappedReadingError, data.AscTappedReadingError }
                    : new List<double> { data.AscTappedReadingError };
                data.AscReadingError = PressureDataCalculator.GetAbsMaxValue(listAsc)
                    .RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);

                data.DescNotTappedReadingError = (data.DescNotTappedValue - referenceValueForDesc.RoundDouble(ReferenceDecimalDigits)).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy)
                +
                data.AltitudeCorrection;
                data.DescTappedReadingError = (data.DescTappedValue - referenceValueForDesc.RoundDouble(ReferenceDecimalDigits)).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy)
                +
                data.AltitudeCorrection;
                // The descending side uses the same selection rule as the ascending side.
                List<double> listDesc = !globCalValueBasedOnNotTappedValue
                    ? new List<double> { data.DescNotTappedReadingError, data.DescTappedReadingError }
                    : new List<double> { data.DescTappedReadingError };
                data.DescReadingError = PressureDataCalculator.GetAbsMaxValue(listDesc)
                    .RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);
            }

            // Corrected values are the set point plus the error, rounded to UUTDecimalDigits: set
            // point 10 with error 0.03 gives 10.03.
            data.AscNotTappedCorrectionValue = Cal2.Util.DecimalDigitsRound.RoundDouble(data.AscNotTappedReadingError + data.SetPoint, UUTDecimalDigits);
            data.DescNotTappedCorrectionValue = Cal2.Util.DecimalDigitsRound.RoundDouble(data.DescNotTappedReadingError + data.SetPoint, UUTDecimalDigits);
            data.AscTappedCorrectionValue = Cal2.Util.DecimalDigitsRound.RoundDouble(data.AscTappedReadingError + data.SetPoint, UUTDecimalDigits);
            data.DescTappedCorrectionValue = Cal2.Util.DecimalDigitsRound.RoundDouble(data.DescTappedReadingError + data.SetPoint, UUTDecimalDigits);


            // The row's reading error is whichever of the two directions GetAbsMaxValue selects,
            // and it passes when its size is within the tolerance.
            data.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { data.AscReadingError, data.DescReadingError });
            retList.Add(Math.Abs(data.ReadingError) <= data.ToleranceOfReading);

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis is the gap between ascending and descending tapped readings, less the
                // gap between their references. Example: 10.03 and 10.01 against references 10.00
                // and 10.00 give 0.02.
                data.HysteresisError = Math.Abs(data.AscTappedValue - data.DescTappedValue -
                    (referenceValueForAsc.RoundDouble(ReferenceDecimalDigits) - referenceValueForDesc.RoundDouble(ReferenceDecimalDigits))).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);
                retList.Add(data.HysteresisError <= data.ToleranceOfHysteresisError);

            }
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Tapped change is the tapped reading minus the not-tapped one in each direction;
                // a global flag can replace both with their absolute values before the maximum is
                // taken.
                data.AscTappedChangeValue = (data.AscTappedValue - data.AscNotTappedValue).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);
                data.DescTappedChangeValue = (data.DescTappedValue - data.DescNotTappedValue).RoundDoubleDataByResolution(res, ti.EstimatedAccuracy);
                if (GlobalParam.Instance.EnableAbsoluteValueOfTappedChang)
                {
                    data.AscTappedChangeValue = Math.Abs(data.AscTappedChangeValue);
                    data.DescTappedChangeValue = Math.Abs(data.DescTappedChangeValue);
                }
                data.TappedChanges = PressureDataCalculator.GetAbsMaxValue(new List<double>() { data.AscTappedChangeValue, data.DescTappedChangeValue });
                retList.Add(Math.Abs(data.TappedChanges) <= data.ToleranceOfTappedChanges);

            }
            // Passed is cleared before the totals are refreshed, so a row missing required values
            // ends with Passed null and returns false.
            data.Passed = null;
            // Aggregates over all points are recalculated after each row, so the maxima and item
            // statuses follow single-row edits.
            CalculateAllSetpointsError();
            if (!ValidSingleSetPoint(spData))
                return false;
            // With all values present, the row passes only if every active check passed.
            data.Passed = retList.All(b => b);
            return data.Passed ?? false;
        }
        #endregion


        public ObservableCollection<SingleGroupRepeatabiletyData> GetUncertaintyRepeatabiletyInnerDeviceData(double setpoint, string setpointUnit, string uncertaintyUnit, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> datas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Rows are matched by exact double equality with the requested set point, so the value
            // must match the calibration point precisely.
            List<RoundTripPressureRegulatorWithFlowmeterSetPointData> spDatas = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (spDatas == null)
            {
                setpoint = PressureData.FirstOrDefault().SetPoint;
                spDatas = PressureData.Where(t => t.SetPoint == setpoint).ToList();
            }
            var toUnit = Unit.GetUnit(uncertaintyUnit);
            var ti = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            string fromUnit = IsHigh ? ti.Range.Unit.ToString() : ti.Range2.Unit.ToString();
            bool globCalValueBasedOnNotTappedValue =
              this.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.CalibratorValue;
            // Two values per cycle, ascending and descending; from UUT data with not-tapped values
            // included the count doubles. Example: 3 cycles give 6, or 12 with not-tapped
            // readings.
            int count = (IsHigh ? Profile.Cycles : (Profile as PressureRegulatorWithFlowmeterCalibrationProfile).Cycles2) * 2;
            var sourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // Reference data always uses two values per cycle, so its count is not doubled.
            if (sourceType == TypeAComponentDataSource.FromData)
            {
                if (!globCalValueBasedOnNotTappedValue)
                    count *= 2;
            }

            SingleGroupRepeatabiletyData sgrData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit,
                uncertaintyUnit, count, UUTDecimalDigits);
            sgrData.Datas = new ObservableCollection<SetPointDataValue>();
            // Each value is converted from the selected range's unit to the uncertainty unit; a
            // source type that is neither FromData nor FromRefData adds no values, though the
            // count is still set.
            foreach (var singleSpData in spDatas)
            {
                if (sourceType == TypeAComponentDataSource.FromData)
                {
                    sgrData.Datas.Add(
                     new SetPointDataValue
                     {
                         DecimalDigits = this.UUTDecimalDigits,
                         Value = Pressure.ConvertTo(new Pressure(singleSpData.AscTappedValue, fromUnit),
                             toUnit).P
                     });
                    sgrData.Datas.Add(
                       new SetPointDataValue
                       {
                           DecimalDigits = this.UUTDecimalDigits,
                           Value =
                               Pressure.ConvertTo(new Pressure(singleSpData.DescTappedValue, fromUnit),
                                   toUnit).
                                   P
                       });
                    if (!globCalValueBasedOnNotTappedValue)
                    {
                        sgrData.Datas.Add(
                             new SetPointDataValue
                             {
                                 DecimalDigits = this.UUTDecimalDigits,
                                 Value =
                                     Pressure.ConvertTo(new Pressure(singleSpData.AscNotTappedValue, fromUnit),
                                         toUnit).
                                         P
                             });
                        sgrData.Datas.Add(
                            new SetPointDataValue
                            {
                                DecimalDigits = this.UUTDecimalDigits,
                                Value =
                                    Pressure.ConvertTo(new Pressure(singleSpData.DescNotTappedValue, fromUnit),
                                        toUnit).
                                        P
                            });
                    }
                }
                else if (sourceType == TypeAComponentDataSource.FromRefData)
                {
                    // Reference values keep ReferenceDecimalDigits, one more than the UUT values
                    // above.
                    sgrData.Datas.Add(
                    new SetPointDataValue
                    {
                        DecimalDigits = this.ReferenceDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(singleSpData.AscRefValue, fromUnit),
                            toUnit).P
                    });
                    sgrData.Datas.Add(
                       new SetPointDataValue
                       {
                           DecimalDigits = this.ReferenceDecimalDigits,
                           Value =
                               Pressure.ConvertTo(new Pressure(singleSpData.DescRefValue, fromUnit),
                                   toUnit).
                                   P
                       });
                }
            }
            // The result always holds exactly one group, for the chosen set point.
            datas.Add(sgrData);
            return datas;
        }

        public string GetInnerUncertaintyModelID()
        {
            // Taken from the first point only; null when SetPointResult is null or empty.
            return
                SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }
        #endregion
    }
}
