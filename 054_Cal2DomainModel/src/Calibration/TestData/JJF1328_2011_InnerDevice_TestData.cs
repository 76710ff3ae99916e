/*
 * Holds the test data and verdicts for calibrating a pressure regulator's built-in gauge against a
 * reference, for the high or the low range chosen by IsHigh. InitilizeProfile turns the profile's
 * calibration points into one PressureRegulatorSetPointFinalResult per point, each owning one
 * RoundTripPressureRegulatorSetPointData row per cycle, and PressureData holds the same rows as
 * one flat list. AssignmentData parses typed strings into rounded numbers, CalculateSingleSetPoint
 * derives each row's reading, hysteresis and tapped-change errors, and CalculateAllSetpointsError
 * folds the per-point results into maxima, tolerances, statuses and messages. Calculate combines
 * those numeric items with the zero-error and indicator-smoothness checks into TestResult and
 * NoPassContent. Assigning a Max or Tolerance value also rewrites its display strings, so numbers
 * and text change together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Utils.TestData;
using Cal2.DomainModel.Uncertainty;
using System.Xml.Serialization;
using Cal2.Util;
using System.Linq.Expressions;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Core.Services;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJF1328_2011_InnerDevice_TestData
    /// </summary>
    [Serializable]
    public class JJF1328_2011_InnerDevice_TestData : TestDataBase
    {

        /// <summary>
        /// Selects which half of the PressureRegulatorInfo is used: true reads Resolution, Range,
        /// StopPin, Points and Cycles, and false reads Resolution2, Range2, StopPin2, Points2 and
        /// Cycles2. It is a plain field, so changing it raises no notification and leaves the
        /// existing rows as they are; InitilizeProfile has to run again for the rows to follow the
        /// other range.
        /// </summary>
        public bool IsHigh;

        /// <summary>
        /// Digit count used to pad tolerance texts, recomputed on every read from resolution times
        /// EstimatedAccuracy rounded to seven places; for example resolution 0.01 and accuracy 0.5
        /// give 0.005, which is handed to GetDataDigits. Returns 0 when UUTInfo is not a
        /// PressureRegulatorInfo. Unlike UUTDecimalDigits it is not stored, so it follows later
        /// edits of the UUT info.
        /// </summary>
        public int UUTDataDigits
        {
            get
            {
                PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
                if (uut == null) return 0;
                double resolution = this.IsHigh ? uut.Resolution : uut.Resolution2;
                return DecimalDigitsRound.GetDataDigits(Math.Round(resolution * uut.EstimatedAccuracy, 7));
            }
        }

        /// <summary>
        /// Flat list of every cycle row of every set point, in point order and then cycle order.
        /// The same row objects are also held in each result's SetPointDataList, so a change made
        /// through either path is seen by both.
        /// </summary>
        private ObservableCollection<RoundTripPressureRegulatorSetPointData> _PressureData;
        public ObservableCollection<RoundTripPressureRegulatorSetPointData> PressureData
        {
            get { return _PressureData; }
            set { SetPropertyValue(ref _PressureData, value, "PressureData"); }
        }

        /// <summary>
        /// Marked NonSerialized, so it is not kept by binary serialization and has to be rebuilt
        /// with InitilizeGroupedTestDataList; it is a WPF collection view over PressureData grouped
        /// by CycleNumber.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        /// <summary>
        /// One final result per calibration point; each aggregates its own cycle rows when
        /// Calculate is called on it and supplies the per-point maxima and pass flags that
        /// CalculateAllSetpointsError combines.
        /// </summary>
        private ObservableCollection<PressureRegulatorSetPointFinalResult> _SetPointResult;
        public ObservableCollection<PressureRegulatorSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set { SetPropertyValue(ref _SetPointResult, value, "SetPointResult"); }
        }

        /// <summary>
        /// NaN means not yet calculated; Clear and Calculate both reset it to NaN, and the setter
        /// then writes "/" into both display strings.
        /// </summary>
        private double _MaxReadingError = Double.NaN;
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // Any new value marks the symbol handler unavailable; CalculateAllSetpointsError
                // sets IsAvailable back to true only after this assignment and only when a maximum
                // was found, so that order has to be kept.
                MaxReadingErrorSymbolHandler.IsAvailable = false;//When there has a data changed, refresh the data is not available!
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    // For a real value the text is the value with an explicit sign in
                    // UUTDecimalDigits plus the unit of the selected range, and the percent text
                    // is the value divided by the absolute span of Range (Up minus Down) times
                    // 100, rounded to two places; for example 0.05 over a span from 0 to 10 gives
                    // 0.5.
                    PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
                    Cal2.MetrologyBase.PressureRange range = this.IsHigh ? uut.Range : uut.Range2;

                    MaxReadingErrorStr = GetBindingValueWithPlusSign(value, UUTDecimalDigits, range.Unit.ToString());

                    MaxReadingErrorPercentStr = Cal2.Util.DecimalDigitsRound.Round(value / Math.Abs(uut.Range.Up.P - uut.Range.Down.P) * 100, 2);
                }

                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        private string _MaxReadingErrorStr = null;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// Handler that post-processes MaxReadingErrorStr and MaxReadingErrorPercentStr as a pair;
        /// it is created on the first read of the getter.
        /// </summary>
        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler = null;
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                if (_MaxReadingErrorSymbolHandler == null)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }

                // Source is checked apart from creation, so a handler assigned through the setter
                // without a Source still gets this instance as its source and both string
                // properties registered when it is first read.
                if (_MaxReadingErrorSymbolHandler.Source == null)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorPercentStr);
                }

                return _MaxReadingErrorSymbolHandler;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => MaxReadingErrorSymbolHandler);
            }
        }

        private string _MaxReadingErrorPercentStr = null;
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr"); }
        }

        /// <summary>
        /// Largest tapped change over all set points, NaN until calculated. A real value is
        /// formatted by resolution and EstimatedAccuracy of the selected range with its unit, and
        /// given a percent of the Range span in the same way as MaxReadingError; NaN writes "/"
        /// into both strings.
        /// </summary>
        private double _MaxTappedChanges = Double.NaN;
        public double MaxTappedChanges
        {
            get { return _MaxTappedChanges; }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxTappedChangesStr = "/";
                    MaxTappedChangesPercentStr = "/";
                }
                else
                {
                    PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
                    double resolution = this.IsHigh ? uut.Resolution : uut.Resolution2;
                    Cal2.MetrologyBase.PressureRange range = this.IsHigh ? uut.Range : uut.Range2;

                    string data = DecimalDigitsRound.RoundDataByResolution(value, resolution, uut.EstimatedAccuracy);
                    MaxTappedChangesStr = string.Format("{0}{1}", data, range.Unit.ToString());
                    MaxTappedChangesPercentStr = Cal2.Util.DecimalDigitsRound.Round(value / Math.Abs(uut.Range.Up.P - uut.Range.Down.P) * 100, 2);
                }

                SetPropertyValue(ref _MaxTappedChanges, value, "MaxTappedChanges");
            }
        }

        string _MaxTappedChangesStr = null;
        public string MaxTappedChangesStr
        {
            get { return _MaxTappedChangesStr; }
            set { SetPropertyValue(ref _MaxTappedChangesStr, value, "MaxTappedChangesStr"); }
        }

        string _MaxTappedChangesPercentStr = null;
        public string MaxTappedChangesPercentStr
        {
            get { return _MaxTappedChangesPercentStr; }
            set { SetPropertyValue(ref _MaxTappedChangesPercentStr, value, "MaxTappedChangesPercentStr"); }
        }

        /// <summary>
        /// Largest hysteresis error, formatted exactly as MaxTappedChanges: rounded by resolution
        /// and accuracy, with no sign added, unlike MaxReadingErrorStr.
        /// </summary>
        double _MaxHysteresisError = Double.NaN;
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
                    double resolution = this.IsHigh ? uut.Resolution : uut.Resolution2;
                    Cal2.MetrologyBase.PressureRange range = this.IsHigh ? uut.Range : uut.Range2;

                    string data = DecimalDigitsRound.RoundDataByResolution(value, resolution, uut.EstimatedAccuracy);
                    MaxHysteresisErrorStr = string.Format("{0}{1}", data, range.Unit.ToString());
                    MaxHysteresisErrorPercentStr = Cal2.Util.DecimalDigitsRound.Round(value / Math.Abs(uut.Range.Up.P - uut.Range.Down.P) * 100, 2);
                }

                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        string _MaxHysteresisErrorStr = null;
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr"); }
        }

        string _MaxHysteresisErrorPercentStr = null;
        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr"); }
        }

        /// <summary>
        /// The text is "±" followed by the tolerance padded with trailing zeros to UUTDataDigits
        /// and the unit of the selected range; NaN shows "/". The field starts at 0, but the
        /// constructors run Initialize, whose Clear sets it to NaN.
        /// </summary>
        double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                if (Double.IsNaN(value))
                    ToleranceOfReadingStr = "/";
                else
                {
                    PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
                    Cal2.MetrologyBase.PressureRange range = this.IsHigh ? uut.Range : uut.Range2;

                    ToleranceOfReadingStr = string.Format("±{0}{1}",
                        Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDataDigits), range.Unit.ToString());
                }

                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        string _ToleranceOfReadingStr = null;
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr"); }
        }

        /// <summary>
        /// Half of the reading tolerance, as set by CalculateToleranceOfPressureData; formatted
        /// like ToleranceOfReadingStr but without the "±" sign.
        /// </summary>
        double _ToleranceOfTappedChanges;
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set
            {
                if (Double.IsNaN(value))
                    ToleranceOfTappedChangesStr = "/";
                else
                {
                    PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
                    Cal2.MetrologyBase.PressureRange range = this.IsHigh ? uut.Range : uut.Range2;

                    ToleranceOfTappedChangesStr = string.Format("{0}{1}",
                        Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDataDigits), range.Unit.ToString());
                }

                SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges");
            }
        }

        string _ToleranceOfTappedChangesStr = null;
        public string ToleranceOfTappedChangesStr
        {
            get { return _ToleranceOfTappedChangesStr; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesStr, value, "ToleranceOfTappedChangesStr"); }
        }

        /// <summary>
        /// Equal to the absolute reading tolerance while hysteresis is calibrated; formatted
        /// without a sign.
        /// </summary>
        double _ToleranceOfHysteresisError;
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                if (Double.IsNaN(value))
                    ToleranceOfHysteresisErrorStr = "/";
                else
                {
                    PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
                    Cal2.MetrologyBase.PressureRange range = this.IsHigh ? uut.Range : uut.Range2;

                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}",
                        Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDataDigits), range.Unit.ToString());
                }

                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        string _ToleranceOfHysteresisErrorStr = null;
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr"); }
        }

        /// <summary>
        /// Summary texts per item: CalculateAllSetpointsError writes the localized pass text or a
        /// "tolerance : max error" text, and CalculateAllSetpoints writes "/" into all three when
        /// the data cannot be calculated.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        public string HysteresisErrorResultMessage { get; set; }

        public string TappedChangesResultMessage { get; set; }

        /// <summary>
        /// A new list of the five item statuses is built on every read; Calculate and IsPass decide
        /// the overall verdict from it, so an item added here counts toward TestResult.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() {
                    TestItemOfIsPassZeroError,
                    TestItemOfReadingError,
                    TestItemOfHysteresisError,
                    TestItemOfTappedChanges,
                    TestItemOfIndicatorSmothness
                };
            }
        }

        /// <summary>
        /// Only the two items that are not derived from pressure readings: zero error and indicator
        /// smoothness.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() {
                    TestItemOfIsPassZeroError,
                    TestItemOfIndicatorSmothness,
                };
            }
        }

        /// <summary>
        /// Set in Initialize from the global setting, falling back to the pressure-regulator
        /// setting when the global one is Unknown. Method2 makes CalculateSingleSetPoint use the
        /// nominal set point as the true value instead of the measured reference values.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.Unknown;
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set
            {
                SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod");
            }
        }

        /// <summary>
        /// Set in Initialize in the same way; Method2 leaves the not-tapped readings out of each
        /// direction's reading error and out of the uncertainty data.
        /// </summary>
        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedReadingError.Unknown;
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set
            {
                SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue");
            }
        }

        /// <summary>
        /// The three IsCheck flags are written by InitialCalibrationItems from the calibration item
        /// settings; reading error is always marked checked there.
        /// </summary>
        private bool _IsCheckReadingError = false;
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError"); }
        }

        private bool _IsCheckHysteresisError = false;
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError"); }
        }

        private bool _IsCheckTappedChanges = true;
        public bool IsCheckTappedChanges
        {
            get { return _IsCheckTappedChanges; }
            set { SetPropertyValue(ref _IsCheckTappedChanges, value, "IsCheckTappedChanges"); }
        }

        /// <summary>
        /// The three Is...Pass flags are written at the end of CalculateAllSetpointsError by
        /// comparing each maximum with its tolerance, and every assignment recomputes
        /// IsCalibrationDataPass and its status through SetIsCalibrationDataPass.
        /// </summary>
        private bool _IsReadingErrorPass = true;
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set
            {
                SetPropertyValue(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsTappedErrorPass = true;
        public bool IsTappedErrorPass
        {
            get { return _IsTappedErrorPass; }
            set
            {
                SetPropertyValue(ref _IsTappedErrorPass, value, "IsTappedErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsHysteresisErrorPass = true;
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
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

        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }
        /// <summary>
        /// Any one of the three flags false gives UnPass, all three true give Pass. Clear sets the
        /// status to Unknown, and it stays so until one of the three flags is next assigned.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            IsCalibrationDataPass = IsHysteresisErrorPass && IsTappedErrorPass && IsReadingErrorPass;

            if (IsCalibrationDataPass)
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            else
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
        }


        /// <summary>
        /// Starts InCalibration and is set to Pass or UnPass by CalculateAllSetpointsError, or back
        /// to InCalibration when the data is incomplete.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // When the setter reports a change and the new value is NotCalibration, tapped
                // changes and hysteresis follow it to NotCalibration; changing it back to another
                // status leaves both as they are.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// A new object is built on every read with the code "ReadingError" and the current status,
        /// and is passed to GetCalItemSettingTxt for failure messages; changes made to it are not
        /// written back.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = TestItemOfReadingError
                };
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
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
                return new TestResultItemWithBool("TappedChanges")
                {
                    TestItemStatus = TestItemOfTappedChanges
                };
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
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
                return new TestResultItemWithBool("HysteresisError")
                {
                    TestItemStatus = TestItemOfHysteresisError
                };
            }
        }

        /// <summary>
        /// Starts at Pass rather than InCalibration, so until the settings or the code object
        /// change it, this item does not make the verdict fail.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set
            {
                SetPropertyValue(ref _TestItemOfIsPassZeroError, value, "TestItemOfIsPassZeroError", true);
            }
        }

        /// <summary>
        /// Built on first read with IsCheck true and IsPass derived from the current status, then
        /// bound through TestItemStatusBinding to TestItemOfIsPassZeroError. The setter calls
        /// TestItemStatusReverseBinding on an incoming object, as happens in
        /// ImportOtherItemTestData, to link it with this instance's status property.
        /// </summary>
        private TestResultItemWithBool _TestItemOfIsPassZeroErrorWithCode = null;
        public TestResultItemWithBool TestItemOfIsPassZeroErrorWithCode
        {
            get
            {
                if (_TestItemOfIsPassZeroErrorWithCode == null)
                {
                    _TestItemOfIsPassZeroErrorWithCode = new TestResultItemWithBool("ZeroError")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIsPassZeroError),
                    }.TestItemStatusBinding(() => TestItemOfIsPassZeroError) as TestResultItemWithBool;
                }

                return _TestItemOfIsPassZeroErrorWithCode;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfIsPassZeroErrorWithCode, value, () => TestItemOfIsPassZeroErrorWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIsPassZeroError);
                }
            }
        }

        /// <summary>
        /// NotCalibration returns true without reading the code object. Otherwise the code object's
        /// status is copied into TestItemOfIsPassZeroError and only Pass counts, so InCalibration
        /// or Unknown also return false.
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

        /// <summary>
        /// Same arrangement as the zero-error pair: a status starting at Pass, a code object bound
        /// to it on first read, and DoIndicatorSmothness copying the code object's status back
        /// before judging it.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicatorSmothness, value, "TestItemOfIndicatorSmothness", true);
            }
        }

        private TestResultItemWithBool _TestItemOfIndicatorSmothnessWithCode = null;
        public TestResultItemWithBool TestItemOfIndicatorSmothnessWithCode
        {
            get
            {
                if (_TestItemOfIndicatorSmothnessWithCode == null)
                {
                    _TestItemOfIndicatorSmothnessWithCode = new TestResultItemWithBool("IndicatorSmothness")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIndicatorSmothness),
                    }.TestItemStatusBinding(() => TestItemOfIndicatorSmothness) as TestResultItemWithBool;
                }

                return _TestItemOfIndicatorSmothnessWithCode;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfIndicatorSmothnessWithCode, value, () => TestItemOfIndicatorSmothnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIndicatorSmothness);
                }
            }
        }

        public bool DoIndicatorSmothness()
        {
            if (TestItemOfIndicatorSmothness == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            TestItemOfIndicatorSmothness = TestItemOfIndicatorSmothnessWithCode.TestItemStatus;
            return TestItemOfIndicatorSmothnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }


        /// <summary>
        /// True when either visual item's code object is checked; set at the end of
        /// InitialCalibrationItems.
        /// </summary>
        private bool _IsCheckOneOfIndicatorSmothnessAndZeroError = false;
        public bool IsCheckOneOfIndicatorSmothnessAndZeroError
        {
            get { return _IsCheckOneOfIndicatorSmothnessAndZeroError; }
            set { SetPropertyValue(ref _IsCheckOneOfIndicatorSmothnessAndZeroError, value, "IsCheckOneOfIndicatorSmothnessAndZeroError"); }
        }

        private List<OverPressureInfo> _OverPressureRecord;
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return _OverPressureRecord; }
            set
            {
                SetPropertyValue(ref _OverPressureRecord, value, () => OverPressureRecord);
            }
        }

        /// <summary>
        /// Both constructors run Initialize, the second only after the base constructor has
        /// received the UUT info, profile and accuracy settings.
        /// </summary>
        public JJF1328_2011_InnerDevice_TestData()
        {
            Initialize();
        }

        public JJF1328_2011_InnerDevice_TestData(UUTBaseInfo uutInfo, Profiles.CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            :
            base(uutInfo, profile, accuracy)
        {
            Initialize();
        }


        /// <summary>
        /// Takes over only the zero-error and indicator-smoothness code objects from another
        /// instance of this type; null or any other type is ignored. The references are shared
        /// rather than copied, and each setter reverse-binds the object to this instance's status
        /// property.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata == null)
            {
                return;
            }

            JJF1328_2011_InnerDevice_TestData jJF1328_2011_InnerDevice_TestData = testdata as JJF1328_2011_InnerDevice_TestData;
            if (jJF1328_2011_InnerDevice_TestData != null)
            {
                //region   see :TestItemOfIsPassZeroError

                this.TestItemOfIsPassZeroErrorWithCode = jJF1328_2011_InnerDevice_TestData.TestItemOfIsPassZeroErrorWithCode;


                //endregion

                //region   see :Indicator Smothness

                this.TestItemOfIndicatorSmothnessWithCode = jJF1328_2011_InnerDevice_TestData.TestItemOfIndicatorSmothnessWithCode;
                //endregion
            }
        }




        /// <summary>
        /// Uses isNew false, which keeps an existing Pass or UnPass verdict for hysteresis and
        /// tapped changes.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// For HysteresisError and TappedChanges, a selected InCalibration status sets the IsCheck
        /// flag and resets the item to InCalibration unless isNew is false and a Pass or UnPass
        /// verdict already exists; any other selected status clears the flag and copies that status
        /// into the item. A code missing from the settings leaves its item untouched.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem calibrationItem = null;

            // FirstOrDefault means the first setting with this code wins and a missing code gives
            // null.
            calibrationItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calibrationItem != null)
            {
                if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    if (isNew ||
                        (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                }
            }

            //region Tapped Changes check
            calibrationItem = calItemsSetting.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (calibrationItem != null)
            {
                if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckTappedChanges = true;
                    if (isNew ||
                        (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckTappedChanges = false;
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                }
            }

            //endregion

            //region   see :Indicator Smothness

            this.TestItemOfIndicatorSmothnessWithCode.Initialize(calItemsSetting);
            //endregion

            //region   see :TestItemOfIsPassZeroError
            this.TestItemOfIsPassZeroErrorWithCode.Initialize(calItemsSetting);
            //endregion



            //region reading error
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // Reading error is always calibrated, whatever the settings say; it is set to
            // InCalibration, so the NotCalibration cascade in its setter does not fire here.
            IsCheckReadingError = true;

            // Computed only after both code objects have been initialized from the settings, so it
            // reflects the current selection.
            IsCheckOneOfIndicatorSmothnessAndZeroError = TestItemOfIndicatorSmothnessWithCode.IsCheck ||
                TestItemOfIsPassZeroErrorWithCode.IsCheck;

            //endregion
        }

        /// <summary>
        /// Reading tolerance is the UUT's inner-device tolerance for the selected range, rounded to
        /// eight places; hysteresis uses its absolute value and tapped changes half of it, so 0.02
        /// gives 0.02 and 0.01. Items that are Unknown or NotCalibration get NaN, shown as "/".
        /// Both later values read ToleranceOfReading, so it must be assigned first; when it is NaN
        /// they become NaN as well.
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;

            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown && TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ToleranceOfReading = Math.Round(uut.GetInnerDeviceTolerance(this.IsHigh), 8);
            }
            else
            {
                ToleranceOfReading = Double.NaN;
            }

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
            }
            else
            {
                ToleranceOfHysteresisError = Double.NaN;
            }

            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ToleranceOfTappedChanges = Math.Round(ToleranceOfReading / 2, 8);
            }
            else
            {
                ToleranceOfTappedChanges = Double.NaN;
            }
        }

        /// <summary>
        /// Applies ValidSingleSetPoint to every row; an empty PressureData gives true.
        /// </summary>
        public bool IsValidPressureData()
        {
            return PressureData.All(spData => ValidSingleSetPoint(spData));
        }

        /// <summary>
        /// The order matters: Clear resets results before InitilizeProfile replaces the row
        /// collections, and the grouped view is built last because it wraps the PressureData
        /// created there.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            Clear();
            // The global setting wins unless it is Unknown, in which case the pressure-regulator
            // default is used; the not-tapped method below follows the same rule.
            this.CalculationMethod =
                (GlobalParam.Instance.CalculationMethod == CalculationMethod.Unknown) ?
                GlobalParam.Instance.PressureRegulator.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            this.CalculationMethodAboutNotTappedValue =
                (GlobalParam.Instance.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.Unknown) ?
                GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue : GlobalParam.Instance.CalculationMethodAboutNotTappedValue;
            InitilizeProfile();

            InitilizeGroupedTestDataList();
        }


        /// <summary>
        /// Rebuilds all rows and results for the selected range: resets EstimatedAccuracy or
        /// EstimatedAccuracy2 to the configured default, derives UUTDecimalDigits from resolution
        /// times that accuracy, and sets ReferenceDecimalDigits one higher, so 3 becomes 4. Earlier
        /// rows and results are discarded. With isInitilizeRefValue true each row's ascending and
        /// descending reference values start at its set point. Nothing happens when UUTInfo is
        /// null.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            if (UUTInfo == null) return;

            PressureRegulatorInfo info = UUTInfo as PressureRegulatorInfo;

            if (IsHigh)
            {
                info.EstimatedAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;  // #6707
                UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution * info.EstimatedAccuracy, 7));
            }
            else
            {
                info.EstimatedAccuracy2 = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
                UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution2 * info.EstimatedAccuracy2, 7));
            }

            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            SetPointResult = new ObservableCollection<PressureRegulatorSetPointFinalResult>();
            PressureData = new ObservableCollection<RoundTripPressureRegulatorSetPointData>();
            // Without a profile or without points both collections stay empty rather than null.
            if (Profile != null && Profile.Points != null)
            {
                ObservableCollection<CalibrationPointInfo> points;
                int profileCycles = 0;

                //profile has changed may cause calibrationPoint is not found
                if (IsHigh)
                {
                    points = Profile.Points;
                    profileCycles = Profile.Cycles;
                }
                else
                {
                    // The low range reads Points2 and Cycles2 of the regulator profile; an empty
                    // Points2 is created when missing, so such a profile yields no rows.
                    PressureRegulatorCalibrationProfile realProfile = Profile as PressureRegulatorCalibrationProfile;
                    if (realProfile.Points2 == null)
                    {
                        realProfile.Points2 = new ObservableCollection<CalibrationPointInfo>();
                    }

                    points = realProfile.Points2;
                    profileCycles = realProfile.Cycles2;
                }

                // For point i, profileCycles rows are created with CycleIndex 0 to cycles-1 and
                // SequenceNumber i+1; 4 points and 3 cycles give 12 rows in PressureData and 4
                // results of 3 rows each. Every row points back to this instance through TestData.
                for (int i = 0; i < points.Count; i++)
                {
                    PressureRegulatorSetPointFinalResult s = new PressureRegulatorSetPointFinalResult(this);
                    for (int j = 0; j < profileCycles; j++)
                    {
                        RoundTripPressureRegulatorSetPointData sd = new RoundTripPressureRegulatorSetPointData();
                        sd.TestData = this;
                        sd.CycleIndex = j;
                        sd.SequenceNumber = i + 1;
                        sd.SetPoint = points[i].SetPoint;
                        if (isInitilizeRefValue)
                        {
                            sd.AscRefValue = points[i].SetPoint;
                            sd.DescRefValue = points[i].SetPoint;
                        }
                        sd.CalibrationPoint = points[i];
                        s.SetPointDataList.Add(sd);
                        PressureData.Add(sd);
                    }
                    s.SetPoint = points[i].SetPoint;
                    s.CalibrationPoint = points[i];
                    SetPointResult.Add(s);
                }

                // Set points are rounded once all rows exist, and only then do the results get
                // their sequence numbers.
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);

                SequencingService.SetCollectionSequence(SetPointResult);
            }
        }

        /// <summary>
        /// "CycleNumber" is the property name used for grouping by CreateGroupedTestDataList;
        /// nothing is built while PressureData is null.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null) return;
            GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        /// <summary>
        /// Resets the verdict texts and the six numeric summaries to NaN, which through their
        /// setters turns each display string into "/", then clears the test data held by every
        /// result and row. The rows and results themselves are kept, and the NaN path of those
        /// setters does not read UUTInfo.
        /// </summary>
        public override void Clear()
        {
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            MaxTappedChanges =
            MaxHysteresisError =
            MaxReadingError =
            ToleranceOfTappedChanges =
            ToleranceOfHysteresisError =
            ToleranceOfReading = Double.NaN;

            if (SetPointResult != null)
            {
                foreach (PressureRegulatorSetPointFinalResult setPointResult in SetPointResult)
                    setPointResult.ClearTestData();
            }

            if (PressureData != null)
            {
                foreach (RoundTripPressureRegulatorSetPointData setPointData in PressureData)
                {
                    setPointData.ClearTestData();
                }
            }
        }

        /// <summary>
        /// No results means invalid. When GetIsVisualTestItemPass reports false, the readings are
        /// not required and the data counts as valid; otherwise every result needs at least one row
        /// and every row must pass its own ValidData.
        /// </summary>
        public override bool IsValidData()
        {
            if (SetPointResult == null || SetPointResult.Count == 0) return false;
            if (!GetIsVisualTestItemPass()) return true;

            foreach (PressureRegulatorSetPointFinalResult result in SetPointResult)
            {
                if (result.SetPointDataList == null || result.SetPointDataList.Count == 0) return false;
                foreach (RoundTripPressureRegulatorSetPointData setpoint in result.SetPointDataList)
                {
                    if (!setpoint.ValidData()) { return false; }
                }
            }
            return true;
        }

        /// <summary>
        /// Resets all maxima and tolerances, runs the two visual checks and the numeric
        /// calculation, and collects one line in NoPassContent per failure; a reading error of
        /// NotCalibration skips the numeric part. The verdict is Pass only when every status in
        /// TestItemStatusList is Pass or NotCalibration, so an item left InCalibration, for example
        /// because data was incomplete, makes TestResult UnPass.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder sb = new StringBuilder();

            MaxTappedChanges =
            MaxHysteresisError =
            MaxReadingError =
            ToleranceOfTappedChanges =
            ToleranceOfHysteresisError =
            ToleranceOfReading = Double.NaN;

            //region Is Pass Zero Error
            if (TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The localized template receives the item's setting text, and the code object's
                // AdditionalNote is appended after formatting.
                if (!DoIsPassZeroError())
                {
                    sb.AppendLine(
                        String.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROERRORUNQUALIFIED_WITHTEXT"
                        ),
                                 GetCalItemSettingTxt(TestItemOfIsPassZeroErrorWithCode, true)) + TestItemOfIsPassZeroErrorWithCode.AdditionalNote);
                }
            }
            //endregion

            //region Pass Indicator Smothness
            if (TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIndicatorSmothness())
                {
                    sb.AppendLine(
                        String.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(
                                 "LANG_MODULE_DATACENTER_INDICATORSMOTHNESSUNQUALIFIED_WITHTEXT"
                        ),
                                 GetCalItemSettingTxt(TestItemOfIndicatorSmothnessWithCode, true)) + TestItemOfIndicatorSmothnessWithCode.AdditionalNote);
                }
            }
            //endregion


            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // AppendLine adds a line break even when CalculateAllSetpoints returns an empty
                // string.
                sb.AppendLine(CalculateAllSetpoints());
            }

            NoPassContent = sb.ToString();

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
        /// Looser than Calculate: InCalibration counts as passing here, so only a numeric item that
        /// is UnPass or Unknown fails; the visual items are not considered.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            bool isPass = (
                new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfReadingError,
                    TestItemOfTappedChanges,
                    TestItemOfHysteresisError
                }
            ).All(
                b =>
                    b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);

            return isPass;
        }

        /// <summary>
        /// Fills a zero EstimatedAccuracy with the configured default before any row rounds its
        /// readings, then lets every row of every result convert its own inputs.
        /// </summary>
        public override void AssignmentData()
        {
            PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
            if (uut.EstimatedAccuracy == 0) uut.EstimatedAccuracy = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
            if (SetPointResult == null) return;

            foreach (PressureRegulatorSetPointFinalResult spResult in SetPointResult)
            {
                foreach (RoundTripPressureRegulatorSetPointData setpointData in spResult.SetPointDataList)
                {
                    setpointData.AssignmentData();
                }
            }
        }

        /// <summary>
        /// Converts the six typed strings of one round-trip row: reference values are rounded by
        /// RoundDouble45 to ReferenceDecimalDigits, and gauge readings by
        /// RoundDoubleDataByResolution with the selected resolution and EstimatedAccuracy. A string
        /// that fails to parse sets its value to NaN, and any successful parse clears
        /// IsInvalidData. Rows of other types are ignored.
        /// </summary>
        public override void AssignmentData(SetPointDataBase setPointData)
        {
            PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
            double resolution = this.IsHigh ? uut.Resolution : uut.Resolution2;
            if (uut.EstimatedAccuracy == 0) uut.EstimatedAccuracy = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;

            if (setPointData is RoundTripPressureRegulatorSetPointData)
            {
                RoundTripPressureRegulatorSetPointData data = setPointData as RoundTripPressureRegulatorSetPointData;

                double tempData = Double.NaN;

                // Double.TryParse without a culture argument parses with the current culture's
                // number format.
                if (Double.TryParse(data.AscRefValueString, out tempData))
                {
                    data.IsInvalidData = false;
                    data.AscRefValue = DecimalDigitsRound.RoundDouble45(tempData, ReferenceDecimalDigits);
                }
                else
                {
                    data.AscRefValue = Double.NaN;
                }

                if (Double.TryParse(data.DescRefValueString, out tempData))
                {
                    data.IsInvalidData = false;
                    data.DescRefValue = DecimalDigitsRound.RoundDouble45(tempData, ReferenceDecimalDigits);
                }
                else
                {
                    data.DescRefValue = Double.NaN;
                }

                if (Double.TryParse(data.AscNotTappedValueString, out tempData))
                {
                    data.IsInvalidData = false;
                    data.AscNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempData, resolution, uut.EstimatedAccuracy);
                }
                else
                {
                    data.AscNotTappedValue = Double.NaN;
                }

                if (Double.TryParse(data.DescNotTappedValueString, out tempData))
                {
                    data.IsInvalidData = false;
                    data.DescNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempData, resolution, uut.EstimatedAccuracy);
                }
                else
                {
                    data.DescNotTappedValue = Double.NaN;
                }

                if (Double.TryParse(data.AscTappedValueString, out tempData))
                {
                    data.IsInvalidData = false;
                    data.AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempData, resolution, uut.EstimatedAccuracy);
                }
                else
                {
                    data.AscTappedValue = Double.NaN;
                }

                if (Double.TryParse(data.DescTappedValueString, out tempData))
                {
                    data.IsInvalidData = false;
                    data.DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempData, resolution, uut.EstimatedAccuracy);
                }
                else
                {
                    data.DescTappedValue = Double.NaN;
                }

                // IsInvalidData can still be true here only when the row was already flagged and
                // none of the six strings parsed; all six texts are then replaced by "---".
                if (data.IsInvalidData)
                {
                    data.AscNotTappedValueString
                        = data.AscRefValueString
                        = data.AscTappedValueString
                        = data.DescNotTappedValueString
                        = data.DescRefValueString
                        = data.DescTappedValueString = "---";
                }
            }
        }

        /// <summary>
        /// Runs the numeric part of Calculate, refreshing tolerances first because the per-point
        /// results and messages use them. It proceeds only when there is at least one row and every
        /// row's ValidData holds. Otherwise reading error goes back to InCalibration, hysteresis
        /// and tapped changes too unless they are NotCalibration, all three messages become "/",
        /// and an empty string is returned.
        /// </summary>
        public string CalculateAllSetpoints()
        {
            string noPassContent = string.Empty;

            CalculateToleranceOfPressureData();

            bool isCalculable = PressureData.Count > 0 && PressureData.All(spData => spData.ValidData());

            if (isCalculable)
            {
                foreach (PressureRegulatorSetPointFinalResult spStatus in SetPointResult)
                {
                    spStatus.Calculate();
                }

                // Set points of the results' calibration points are rounded again after each
                // result has aggregated its rows and before the maxima are taken.
                Profile.RoundSetPoint(SetPointResult.Select(t => t.CalibrationPoint), this);

                noPassContent = CalculateAllSetpointsError();
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                HysteresisErrorResultMessage = TappedChangesResultMessage = ReadingErrorResultMessage = "/";
            }

            return noPassContent;
        }

        /// <summary>
        /// Folds the per-point results into the three maxima and item statuses and returns one
        /// localized line per failed item. Each item status comes from every result's own pass
        /// flag, while the Is...Pass flags at the end compare the maxima with the summary
        /// tolerances. Hysteresis and tapped changes are skipped when NotCalibration, leaving their
        /// maxima NaN and their Is...Pass flags unchanged.
        /// </summary>
        private string CalculateAllSetpointsError()
        {
            CalculateToleranceOfPressureData();

            StringBuilder noPassInfo = new StringBuilder();

            bool hasData = false;
            // Max ReadingError
            MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(spdData => spdData.MaxReadingError).ToList(), ref hasData);
            // hasData tells whether GetAbsMaxValue found a usable value; only then is the symbol
            // handler released, after the MaxReadingError assignment above has reset it.
            if (hasData)
            {
                MaxReadingErrorSymbolHandler.IsAvailable = true;
                MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
            }
            bool isReadingErrorPass = SetPointResult.All(spData => spData.IsReadingErrorPass);
            if (isReadingErrorPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;

                // The strings are read after the maximum and tolerance have been assigned, so the
                // message shows the freshly formatted values.
                string currMaxReadingErrorStr = MaxReadingErrorStr;
                string currToleranceOfReadingStr = ToleranceOfReadingStr;

                ReadingErrorResultMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") +
                    ":" + currToleranceOfReadingStr +
                    "  " + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") +
                    ":" + currMaxReadingErrorStr;

                noPassInfo.AppendLine(
                    String.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"),
                            currToleranceOfReadingStr, currMaxReadingErrorStr, GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
            }

            // Max HysteresisError
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(spdData => spdData.MaxHysteresisError).ToList());
                bool isHysteresisErrorPass = SetPointResult.All(spData => spData.IsHysteresisErrorPass);
                if (isHysteresisErrorPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;

                    string currMaxHysteresisErrorStr = MaxHysteresisErrorStr;
                    string currToleranceOfHysteresisErrorStr = ToleranceOfHysteresisErrorStr;

                    if (!string.IsNullOrEmpty(HysteresisErrorResultMessage))
                        HysteresisErrorResultMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") +
                            ":" + currToleranceOfHysteresisErrorStr +
                            "  " + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") +
                            ":" + currMaxHysteresisErrorStr;

                    noPassInfo.AppendLine(
                        String.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORINFO_WITHTEXT"),
                                currToleranceOfHysteresisErrorStr, currMaxHysteresisErrorStr, GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true)));
                }
            }

            // Max TappedChanges
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxTappedChanges = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(spdData => spdData.MaxTappingError).ToList());
                bool isTappedErrorPass = SetPointResult.All(spData => spData.IsTappedErrorPass);
                if (isTappedErrorPass)
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Pass;

                    TappedChangesResultMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.UnPass;

                    string currMaxTappedChangesStr = MaxTappedChangesStr;
                    string currToleranceOfTappedChangesStr = ToleranceOfTappedChangesStr;

                    TappedChangesResultMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") +
                            ":" + currToleranceOfTappedChangesStr +
                            "  " + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") +
                            ":" + currMaxTappedChangesStr;

                    noPassInfo.AppendLine(
                        String.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TAPPEDMAXERRORINFO_WITHTEXT"),
                                currToleranceOfTappedChangesStr, currMaxTappedChangesStr,
                                GetCalItemSettingTxt(TestItemOfTappedChangesWithCode, true)));
                }
            }

            // A NaN maximum leaves its flag unchanged. With tolerance 0.02 and maximum -0.015,
            // |−0.015| ≤ 0.02 and the flag becomes true.
            if (!Double.IsNaN(MaxReadingError)) IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            if (!Double.IsNaN(MaxHysteresisError)) IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            if (!Double.IsNaN(MaxTappedChanges)) IsTappedErrorPass = Math.Abs(MaxTappedChanges) <= ToleranceOfTappedChanges;

            return noPassInfo.ToString();
        }

        /// <summary>
        /// Processes the max reading error strings only when the handler's CanProcess allows it.
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            if (MaxReadingErrorSymbolHandler.CanProcess())
            {
                MaxReadingErrorSymbolHandler.Process();
            }
        }

        /// <summary>
        /// Same rule as the verdict in Calculate, stopping at the first status that is neither
        /// NotCalibration nor Pass; TestItemStatusList is rebuilt on each access but reads the same
        /// statuses.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool unqualifiedFlag = false;

            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    unqualifiedFlag = true;
                    break;
                }
            }

            this.TestResult = unqualifiedFlag ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

            return TestResult;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Points TestData of every result, and of every row inside each result, at this instance,
        /// so they reach the UUT info, tolerances and digit counts through it.
        /// </summary>
        public override void DataMapping()
        {
            if (SetPointResult != null)
            {
                foreach (PressureRegulatorSetPointFinalResult sd in SetPointResult)
                {
                    sd.TestData = this;
                    foreach (RoundTripPressureRegulatorSetPointData setpointValue in sd.SetPointDataList)
                        setpointValue.TestData = this;
                }
            }
        }

        /// <summary>
        /// Collects the values a row needs and reports whether none is NaN: set point, ascending
        /// reference and ascending tapped always; ascending not-tapped when tapped changes are
        /// calibrated; descending reference and tapped when hysteresis is calibrated, plus
        /// descending not-tapped when both are. A row flagged IsInvalidData is accepted without
        /// checks, and a row of another type is judged on an empty list.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            List<double> vaildationDataList = new List<double>();

            if (spData.GetType() == typeof(RoundTripPressureRegulatorSetPointData))
            {
                RoundTripPressureRegulatorSetPointData rtspData = spData as RoundTripPressureRegulatorSetPointData;
                if (rtspData.IsInvalidData) return true;

                vaildationDataList.Add(rtspData.CalibrationPoint.SetPoint);

                vaildationDataList.Add(rtspData.AscRefValue);
                vaildationDataList.Add(rtspData.AscTappedValue);

                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    vaildationDataList.Add(rtspData.AscNotTappedValue);
                }

                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    vaildationDataList.Add(rtspData.DescRefValue);
                    vaildationDataList.Add(rtspData.DescTappedValue);
                    if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        vaildationDataList.Add(rtspData.DescNotTappedValue);
                    }
                }
            }

            return !PressureDataCalculator.ContainNaN(vaildationDataList);
        }

        /// <summary>
        /// The same tolerance, the inner-device tolerance of the selected range, is given for every
        /// set point regardless of the row passed in.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;

            return uut.GetInnerDeviceTolerance(this.IsHigh);
        }

        /// <summary>
        /// Puts a round-trip row back into its uncalculated state: pass flags null, readings and
        /// derived values NaN, reading-error text empty. Rows of other types are left alone.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            if (spData.GetType() == typeof(RoundTripPressureRegulatorSetPointData))
            {
                RoundTripPressureRegulatorSetPointData s = spData as RoundTripPressureRegulatorSetPointData;
                s.IsValidData = s.Passed = null;
                s.DescRefValue = s.AscRefValue = Double.NaN;
                s.AscNotTappedValue = s.AscTappedValue = s.DescNotTappedValue = s.DescTappedValue =
                    s.AscTappedChangeValue = s.DescTappedChangeValue = Double.NaN;
                s.ToleranceOfReading = s.ToleranceOfTappedChanges = s.ToleranceOfHysteresisError = Double.NaN;
                s.ReadingError = s.TappedChanges = s.HysteresisError = Double.NaN;

                s.ReadingErrorString = string.Empty;
            }
        }

        /// <summary>
        /// Computes one round-trip row and returns whether it passed. Other row types return false,
        /// and a reading-error item of NotCalibration returns true with nothing computed. Each item
        /// check is added to isPass, and the row passes only when all of them are true.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            List<bool> isPass = new List<bool>();

            if (spData.GetType() != typeof(RoundTripPressureRegulatorSetPointData))
            {
                return false;
            }
            // 没有计算项目时，直接返回
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            PressureRegulatorInfo uut = UUTInfo as PressureRegulatorInfo;
            double resolution = this.IsHigh ? uut.Resolution : uut.Resolution2;
            string unit = this.IsHigh ? uut.Range.Unit.ToString() : uut.Range2.Unit.ToString();

            RoundTripPressureRegulatorSetPointData s = spData as RoundTripPressureRegulatorSetPointData;
            bool isActualStoppingPin = this.IsHigh ? uut.StopPin : uut.StopPin2;
            PressureRangeType rangeType = this.IsHigh ? uut.Range.RangeType : uut.Range2.RangeType;
            s.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            // The tolerance text is empty for set point 0 on a VariableAbsolute range of a gauge
            // with a stop pin; otherwise it is "±" plus the tolerance padded to UUTDataDigits.
            s.ToleranceOfReadingString = (isActualStoppingPin && rangeType == PressureRangeType.VariableAbsolute && s.SetPoint == 0) ?
                "" : "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(s.ToleranceOfReading, UUTDataDigits);

            // Row tolerances mirror the summary ones: hysteresis equals the absolute reading
            // tolerance and tapped changes half of it, so 0.04 gives 0.04 and 0.02.
            s.ToleranceOfHysteresisError = Math.Abs(s.ToleranceOfReading);

            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Unknown && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                s.ToleranceOfTappedChanges = Math.Round(s.ToleranceOfHysteresisError / 2, 8);
            else
                s.ToleranceOfTappedChanges = Double.NaN;

            bool calculationMethod = (this.CalculationMethod == CalculationMethod.Method2);        // 计算方式  Method1:方式一  Method2:方式二
            bool notTappedValueCalculationMethod = (CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.Method2);   // 轻拍计算方式   Method2:方式二  其他:方式一
            // Under Method2 both directions use the nominal set point as true value; otherwise the
            // measured ascending and descending reference values are used. Each is rounded to
            // ReferenceDecimalDigits where it is subtracted below.
            double ascTrueValue = calculationMethod ? s.CalibrationPoint.SetPoint : s.AscRefValue;
            double descTrueValue = calculationMethod ? s.CalibrationPoint.SetPoint : s.DescRefValue;

            // The correction is zero unless the profile enables altitude correction; then it is
            // computed for the mean of the two true values in the selected unit and added to every
            // reading error below. Profile has to be a PressureCalibrationProfile here.
            PressureCalibrationProfile profile = Profile as PressureCalibrationProfile;
            if (!profile.IsEnableAltitudeCorrection)
            {
                s.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, UUTDecimalDigits);
            }
            else
            {
                s.AltitudeCorrection = DecimalDigitsRound.RoundDouble(profile.CalAltitudeDiffCorrectionValue((ascTrueValue + descTrueValue) / 2, unit), UUTDecimalDigits);
            }
            s.AltitudeCorrectionString = DecimalDigitsRound.Round(s.AltitudeCorrection, UUTDecimalDigits);

            // Without tapped changes only the tapped readings are validated, so the three
            // ascending errors share one value and so do the three descending ones: tapped reading
            // minus rounded true value, rounded by resolution, plus altitude correction; 10.03
            // against 10.000 gives 0.03 before correction.
            if (TestItemOfTappedChanges == CalibrationRecordTestItemStatus.NotCalibration)
            {
                s.AscReadingError = s.AscNotTappedReadingError = s.AscTappedReadingError =
                    DecimalDigitsRound.RoundDoubleDataByResolution(
                    s.AscTappedValue - DecimalDigitsRound.RoundDouble(ascTrueValue, ReferenceDecimalDigits), resolution, uut.EstimatedAccuracy) + s.AltitudeCorrection;
                s.DescReadingError = s.DescNotTappedReadingError = s.DescTappedReadingError =
                    DecimalDigitsRound.RoundDoubleDataByResolution(
                    s.DescTappedValue - DecimalDigitsRound.RoundDouble(descTrueValue, ReferenceDecimalDigits), resolution, uut.EstimatedAccuracy) + s.AltitudeCorrection;
            }
            else
            {
                // With tapped changes the not-tapped and tapped errors are computed separately;
                // each direction's reading error is the entry GetAbsMaxValue picks from both, or
                // from the tapped one alone when the not-tapped method is Method2, rounded by
                // resolution again.
                s.AscNotTappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(s.AscNotTappedValue - DecimalDigitsRound.RoundDouble(ascTrueValue, ReferenceDecimalDigits), resolution, uut.EstimatedAccuracy) + s.AltitudeCorrection;
                s.AscTappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(s.AscTappedValue - DecimalDigitsRound.RoundDouble(ascTrueValue, ReferenceDecimalDigits), resolution, uut.EstimatedAccuracy) + s.AltitudeCorrection;
                List<double> ascErrorList;
                if (!notTappedValueCalculationMethod)
                {
                    ascErrorList = new List<double>();
                    ascErrorList.Add(s.AscNotTappedReadingError);
                    ascErrorList.Add(s.AscTappedReadingError);
                }
                else
                {
                    ascErrorList = new List<double>();
                    ascErrorList.Add(s.AscTappedReadingError);
                }
                s.AscReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(PressureDataCalculator.GetAbsMaxValue(ascErrorList), resolution, uut.EstimatedAccuracy);
                s.DescNotTappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(s.DescNotTappedValue - DecimalDigitsRound.RoundDouble(descTrueValue, ReferenceDecimalDigits), resolution, uut.EstimatedAccuracy) + s.AltitudeCorrection;
                s.DescTappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(s.DescTappedValue - DecimalDigitsRound.RoundDouble(descTrueValue, ReferenceDecimalDigits), resolution, uut.EstimatedAccuracy) + s.AltitudeCorrection;
                List<double> descErrorList;
                if (!notTappedValueCalculationMethod)
                {
                    descErrorList = new List<double>();
                    descErrorList.Add(s.DescNotTappedReadingError);
                    descErrorList.Add(s.DescTappedReadingError);
                }
                else
                {
                    descErrorList = new List<double>();
                    descErrorList.Add(s.DescTappedReadingError);
                }
                s.DescReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(PressureDataCalculator.GetAbsMaxValue(descErrorList), resolution, uut.EstimatedAccuracy);
            }
            // Corrected values add each error back to the set point, rounded to UUTDecimalDigits;
            // an error of 0.03 at set point 10 gives 10.03.
            s.AscNotTappedCorrectionValue = DecimalDigitsRound.RoundDouble(s.AscNotTappedReadingError + s.SetPoint, UUTDecimalDigits);
            s.DescNotTappedCorrectionValue = DecimalDigitsRound.RoundDouble(s.DescNotTappedReadingError + s.SetPoint, UUTDecimalDigits);
            s.AscTappedCorrectionValue = DecimalDigitsRound.RoundDouble(s.AscTappedReadingError + s.SetPoint, UUTDecimalDigits);
            s.DescTappedCorrectionValue = DecimalDigitsRound.RoundDouble(s.DescTappedReadingError + s.SetPoint, UUTDecimalDigits);

            // The row's reading error combines both directions through GetAbsMaxValue and passes
            // when its magnitude is within the reading tolerance.
            s.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { s.AscReadingError, s.DescReadingError });
            isPass.Add(Math.Abs(s.ReadingError) <= s.ToleranceOfReading);

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis subtracts the difference of the true values from the difference of
                // the tapped readings: 10.02 up and 10.05 down with both true values 10.00 give
                // |−0.03 − 0| = 0.03, then compared with the hysteresis tolerance. Under Method2
                // the two true values are equal, so only the readings count.
                s.HysteresisError = DecimalDigitsRound.RoundDoubleDataByResolution(
                    Math.Abs((s.AscTappedValue - s.DescTappedValue) - (DecimalDigitsRound.RoundDouble(ascTrueValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(descTrueValue, ReferenceDecimalDigits))), resolution, uut.EstimatedAccuracy);

                isPass.Add(s.HysteresisError <= s.ToleranceOfHysteresisError);
            }

            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Each direction's tapped change is tapped minus not-tapped reading, so 10.02 −
                // 10.01 = 0.01; the global flag can make both absolute, and the value
                // GetAbsMaxValue picks is compared in magnitude with half the reading tolerance.
                s.AscTappedChangeValue = DecimalDigitsRound.RoundDoubleDataByResolution(s.AscTappedValue - s.AscNotTappedValue, resolution, uut.EstimatedAccuracy);
                s.DescTappedChangeValue = DecimalDigitsRound.RoundDoubleDataByResolution(s.DescTappedValue - s.DescNotTappedValue, resolution, uut.EstimatedAccuracy);

                // 轻拍差值取绝对值
                if (GlobalParam.Instance.EnableAbsoluteValueOfTappedChang)
                {
                    s.AscTappedChangeValue = Math.Abs(s.AscTappedChangeValue);
                    s.DescTappedChangeValue = Math.Abs(s.DescTappedChangeValue);
                }

                s.TappedChanges = PressureDataCalculator.GetAbsMaxValue(
                    new List<double>() { s.AscTappedChangeValue, s.DescTappedChangeValue });

                isPass.Add(Math.Abs(s.TappedChanges) <= s.ToleranceOfTappedChanges);
            }

            s.Passed = null; // Calculation is needing!

            // The summary maxima and statuses are recomputed across all results after every single
            // row, so they follow each new entry.
            CalculateAllSetpointsError();

            // An incomplete row returns false with Passed left null, which keeps it apart from a
            // row that was computed and failed.
            if (!ValidSingleSetPoint(spData))
                return false;

            s.Passed = isPass.All(b => b);

            return s.Passed.HasValue && s.Passed.Value;
        }

        #region Uncertainty
        /// <summary>
        /// Builds one repeatability group for the set point, with values converted from the
        /// selected range's unit into uncertaintyUnit. Rows are matched by exact equality of their
        /// calibration point's set point; when none match, the first row's SetPoint is used
        /// instead. FromData takes tapped readings of both directions, plus not-tapped ones unless
        /// the not-tapped method is Method2; FromRefData takes both reference values with
        /// ReferenceDecimalDigits. Any other source type yields a group with no values.
        /// </summary>
        public ObservableCollection<SingleGroupRepeatabiletyData> GetUncertaintyRepeatabiletyInnerDeviceData(double setpoint, string setpointUnit, string uncertaintyUnit, int dataSourceTypeID)
        {
            var result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            var resultTemperature = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (resultTemperature.Count == 0 && PressureData.Count > 0)
            {
                setpoint = PressureData.FirstOrDefault().SetPoint;
                resultTemperature = PressureData.Where(t => t.SetPoint == setpoint).ToList();
            }

            // convert to uncertaintyUnit
            var uut = UUTInfo as PressureRegulatorInfo;
            var targetUnit = MetrologyBase.Unit.GetUnit(uncertaintyUnit);
            var unit = IsHigh ? uut.Range.Unit.ToString() : uut.Range2.Unit.ToString();
            bool ignoreNotTappedData = (CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.Method2);

            // The count uses the cycles of the selected range.
            int count = (IsHigh ? Profile.Cycles : (Profile as PressureRegulatorCalibrationProfile).Cycles2) * 2;
            var dataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSourceType == TypeAComponentDataSource.FromData)
            {
                // The expected count is cycles times two directions, doubled again when not-tapped
                // readings are included: 3 cycles give 6 or 12 values, matching two or four values
                // added per row below, and FromRefData stays at 6.
                if (ignoreNotTappedData == false) count *= 2;
            }

            var single = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, count, UUTDecimalDigits);
            single.Datas = new ObservableCollection<SetPointDataValue>();
            foreach (var t in resultTemperature)
            {
                if (dataSourceType == TypeAComponentDataSource.FromData)
                {
                    single.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(t.AscTappedValue, unit), targetUnit).P
                    });
                    single.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(t.DescTappedValue, unit), targetUnit).P
                    });

                    if (!ignoreNotTappedData)
                    {
                        single.Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = UUTDecimalDigits,
                            Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(t.AscNotTappedValue, unit), targetUnit).P
                        });
                        single.Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = UUTDecimalDigits,
                            Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(t.DescNotTappedValue, unit), targetUnit).P
                        });
                    }
                }
                else if (dataSourceType == TypeAComponentDataSource.FromRefData)
                {
                    single.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(t.AscRefValue, unit), targetUnit).P
                    });
                    single.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(t.DescRefValue, unit), targetUnit).P
                    });
                }



            }
            result.Add(single);
            return result;
        }

        #endregion

        /// <summary>
        /// Reads the uncertainty model of the first set-point result; null when SetPointResult is
        /// null or empty.
        /// </summary>
        public String GetInnerUncertaintyModelID()
        {
            return SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        #region verdicts of the data program's items

        private CalibrationRecordTestItemStatus _IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the indicator smoothness item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassIndicatorSmothnessItem
        {
            get { return _IsPassIndicatorSmothnessItem; }
            set { SetPropertyValue(ref _IsPassIndicatorSmothnessItem, value, "IsPassIndicatorSmothnessItem"); }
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
        #endregion
    }
}
