/*
 * Keeps the calibration status and the formatted result figures for three test items of a dial
 * pressure gauge record: reading error, tapped changes and hysteresis error. Each status is also
 * exposed as a lazily built TestResultItemWithBool that is tied back to the status property. Each
 * numeric maximum or tolerance has a setter that first rewrites its companion display strings and
 * then stores the number: NaN gives "/", and any other value gives rounded text, text with a unit,
 * and a percentage of the gauge span. These setters read UUTInfo as a PressureGaugeInfo and use
 * the base's ErrorDecimalDigits or StringToleranceDecimalDigits. UUTInfo therefore has to hold a
 * PressureGaugeInfo with a range before any non-NaN number is assigned.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.SetPointData;

using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;

using Cal2.DomainModel.Utils.TestData;

using Cal2.MetrologyBase;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG52_2013_TestIemData : TestDataBase
    {

        #region 示值误差
        private CalibrationRecordTestItemStatus _TestItemOfReadingError;
        /// <summary>
        /// Calibration status of the reading-error item. Turning it to NotCalibration also turns
        /// the tapped-changes and hysteresis statuses to NotCalibration.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                // The cascade runs only when SetPropertyValue returns true. Its result is what the
                // if tests, and the other setters in this file ignore it.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError"))
                {
                    // The cascade goes one way only. Setting any other status leaves
                    // TestItemOfTappedChanges and TestItemOfHysteresisError as they are, so they
                    // do not come back on their own.
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // These go through the public setters rather than the fields, so they take
                        // the same SetPropertyValue path as any outside assignment.
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }
        private TestResultItemWithBool _TestItemOfReadingErrorWithCode;
        /// <summary>
        /// Result item for the reading-error status. It is built on the first get and cached in the
        /// field after that.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {                
                // IsCheck is copied from IsCheckReadingError and IsPass is computed from the
                // current status once, while the item is built. TestItemStatusBinding then gets a
                // lambda that reads TestItemOfReadingError. If that call returns an object that is
                // not a TestResultItemWithBool, the as-cast stores null and the next get builds a
                // new item.
                return _TestItemOfReadingErrorWithCode ?? (_TestItemOfReadingErrorWithCode = new TestResultItemWithBool("ReadingError") { IsCheck = IsCheckReadingError, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfReadingError) }.TestItemStatusBinding(() => TestItemOfReadingError) as TestResultItemWithBool);
            }
            set
            {
                // An item assigned here replaces the cached one as it is, with no IsCheck, IsPass
                // or binding set up by this class.
                SetPropertyValue(ref _TestItemOfReadingErrorWithCode, value, () => TestItemOfReadingErrorWithCode);
            }
        }
        #endregion
        #region 轻敲位移
        private CalibrationRecordTestItemStatus _TestItemOfTappedChanges;
        /// <summary>
        /// Status of the tapped-changes item. It can be set directly, and it is also forced to
        /// NotCalibration by the reading-error setter.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTappedChanges
        {
            get
            {
                return _TestItemOfTappedChanges;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTappedChanges, value, "TestItemOfTappedChanges");
            }
        }



        private TestResultItemWithBool _TestItemOfTappedChangesWithCode;
        /// <summary>
        /// Lazily built like TestItemOfReadingErrorWithCode, but it takes IsCheck from
        /// IsCheckTappedError and binds to TestItemOfTappedChanges.
        /// </summary>
        public TestResultItemWithBool TestItemOfTappedChangesWithCode
        {
            get
            {
                return _TestItemOfTappedChangesWithCode ?? (_TestItemOfTappedChangesWithCode = new TestResultItemWithBool("TappedChanges") { IsCheck = IsCheckTappedError, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfTappedChanges) }.TestItemStatusBinding(() => TestItemOfTappedChanges) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTappedChangesWithCode, value, () => TestItemOfTappedChangesWithCode);
            }
        }
        #endregion
        #region 回程误差，正反接线适用

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError;
        /// <summary>
        /// Status of the hysteresis item. Like the tapped status, the reading-error cascade can
        /// overwrite it.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError");
            }
        }
        private TestResultItemWithBool _TestItemOfHysteresisErrorWithCode;
        /// <summary>
        /// Same lazy pattern as the other two result items, using the name passed to the
        /// constructor, IsCheckHysteresisError and TestItemOfHysteresisError.
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return _TestItemOfHysteresisErrorWithCode ?? (_TestItemOfHysteresisErrorWithCode = new TestResultItemWithBool("HysteresisError") { IsCheck = IsCheckHysteresisError, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfHysteresisError) }.TestItemStatusBinding(() => TestItemOfHysteresisError) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisErrorWithCode, value, () => TestItemOfHysteresisErrorWithCode);
            }
        }
        #endregion

        private ObservableCollection<RoundTripDialPressureGaugeSetPointData> _PressureData;
        /// <summary>
        /// Holds the per-set-point readings. The setter only swaps the whole collection; adding or
        /// removing points inside it does not pass through SetPropertyValue.
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> PressureData //多标定点数据
        {
            get
            {
                
                return _PressureData;
            }
            set
            {
                

                SetPropertyValue(ref _PressureData, value, "PressureData");
            }
        }

        private bool _HasVacuumDirectionCheckPoint;
        /// <summary>
        /// Plain flag stored through the lambda form of SetPropertyValue. Nothing in this file
        /// reads it.
        /// </summary>
        public bool HasVacuumDirectionCheckPoint
        {
            get { return _HasVacuumDirectionCheckPoint; }
            set { SetPropertyValue(ref _HasVacuumDirectionCheckPoint, value, () => HasVacuumDirectionCheckPoint); }
        }

      
        /// <summary>
        /// A field marked with NonSerialized is left out by serializers that honour the attribute,
        /// so after such a round trip this view is null until it is set again.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// Collection view for grouped display. This class does not build it; callers assign it.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        private ObservableCollection<DialPressureGaugeSetPointFinalResult> _PressureDataFinalResult;
        public ObservableCollection<DialPressureGaugeSetPointFinalResult> PressureDataFinalResult
        {
            get { return _PressureDataFinalResult; }
            set
            {
                _PressureDataFinalResult = value;
            }
        }

        #region 最大允许误差
        private double _MaxReadingError0;
        /// <summary>
        /// Maximum reading error for the set of strings suffixed 0. Its setter derives
        /// MaxReadingErrorStr0 and MaxReadingErrorPercentStr0 before it stores the number.
        /// </summary>
        public double MaxReadingError0
        {
            get
            {
                return _MaxReadingError0;
            }
            set
            {
                // Reading the handler property creates it and wires it to this object if needed,
                // so the two strings below are already registered when they change. IsAvailable is
                // set to false on every assignment, NaN or not.
                MaxReadingError0SymbolHandler.IsAvailable = false;
                // NaN is the marker for no result. Both strings then become "/" and UUTInfo is not
                // touched, so this branch works even without a pressure gauge range.
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorPercentStr0 = "/";
                    MaxReadingErrorStr0 = "/";
                }
                else
                {
                    // The as-cast gives null when UUTInfo is not a PressureGaugeInfo, and the
                    // member access on the next lines then throws, so the range must be set up
                    // before any real value arrives.
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    // Passing an empty unit leaves the plus-signed text without a unit suffix.
                    // ErrorDecimalDigits controls the rounding.
                    MaxReadingErrorStr0 = GetBindingValueWithPlusSign(value, ErrorDecimalDigits, string.Empty);
                    // The percentage is the error over the absolute span, times 100. For a range
                    // from 0 to 1.6 and a value of 0.016, that is 0.016 / 1.6 * 100 = 1. A value
                    // of -0.016 gives -1, because only the span goes through Math.Abs. If Up
                    // equals Down, the division yields infinity, or NaN for a zero value, and that
                    // is handed on as is.
                    MaxReadingErrorPercentStr0 = RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo);

                }
                // The number is stored after its strings, so handlers that react to the string
                // changes still read the previous MaxReadingError0.
                SetPropertyValue(ref _MaxReadingError0, value, "MaxReadingError0");
            }
        }

        private string _MaxReadingErrorStr0;
        public string MaxReadingErrorStr0
        {
            get
            {

                return _MaxReadingErrorStr0;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr0, value, "MaxReadingErrorStr0");
            }
        }
        private NumericWithSymbolHandler _MaxReadingError0SymbolHandler;
        /// <summary>
        /// Lazily creates the handler, then registers this object as Source together with
        /// MaxReadingErrorStr0 and MaxReadingErrorPercentStr0.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingError0SymbolHandler
        {
            get
            {
                if (_MaxReadingError0SymbolHandler == null)
                {
                    _MaxReadingError0SymbolHandler = new NumericWithSymbolHandler();
                }
                // Wiring happens only while Source is null. A handler assigned through the setter
                // without a Source gets wired on the next get. One that already has a Source is
                // returned untouched, and its registered properties are kept as they are.
                if (_MaxReadingError0SymbolHandler.Source == null)
                {
                    _MaxReadingError0SymbolHandler.Source = this;
                    _MaxReadingError0SymbolHandler.AddProperty(() => MaxReadingErrorStr0);
                    _MaxReadingError0SymbolHandler.AddProperty(() => MaxReadingErrorPercentStr0);


                }
                return _MaxReadingError0SymbolHandler;
            }
            set
            {

                SetPropertyValue(ref _MaxReadingError0SymbolHandler, value, () => MaxReadingError0SymbolHandler);
            }
        }

        //最大允许误差数据百分数格式
        private string _MaxReadingErrorPercentStr0;
        /// <summary>
        /// Percentage text written by the MaxReadingError0 setter, or "/" when that value is NaN.
        /// </summary>
        public string MaxReadingErrorPercentStr0
        {
            get
            {

                return _MaxReadingErrorPercentStr0;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorPercentStr0, value, "MaxReadingErrorPercentStr0");

            }
        }
        private double _MaxReadingError90;
        /// <summary>
        /// Same flow as MaxReadingError0 for the strings suffixed 90, using
        /// MaxReadingError90SymbolHandler.
        /// </summary>
        public double MaxReadingError90
        {
            get
            {
                return _MaxReadingError90;
            }
            set
            {
                // Touching the handler here ensures it exists and watches both 90 strings before
                // they are overwritten.
                MaxReadingError90SymbolHandler.IsAvailable = false;
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorPercentStr90 = "/";
                    MaxReadingErrorStr90 = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    MaxReadingErrorStr90 = GetBindingValueWithPlusSign(value, ErrorDecimalDigits, string.Empty);
                    // Same span calculation as for the 0 variant. For a vacuum range with Down 0
                    // and Up -0.1, the span is |-0.1 - 0| = 0.1, so a value of 0.0016 gives 1.6.
                    MaxReadingErrorPercentStr90 = RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo);

                }
                SetPropertyValue(ref _MaxReadingError90, value, "MaxReadingError90");


            }
        }

        private string _MaxReadingErrorStr90;
        public string MaxReadingErrorStr90
        {
            get
            {

                return _MaxReadingErrorStr90;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr90, value, "MaxReadingErrorStr90");
            }
        }
        private NumericWithSymbolHandler _MaxReadingError90SymbolHandler;
        /// <summary>
        /// Lazy handler for the 90 strings, with the same Source check as
        /// MaxReadingError0SymbolHandler.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingError90SymbolHandler
        {
            get
            {
                if (_MaxReadingError90SymbolHandler == null)
                {
                    _MaxReadingError90SymbolHandler = new NumericWithSymbolHandler();
                }
                if (_MaxReadingError90SymbolHandler.Source == null)
                {
                    _MaxReadingError90SymbolHandler.Source = this;
                    _MaxReadingError90SymbolHandler.AddProperty(() => MaxReadingErrorStr90);
                    _MaxReadingError90SymbolHandler.AddProperty(() => MaxReadingErrorPercentStr90);


                }
                return _MaxReadingError90SymbolHandler;
            }
            set
            {

                SetPropertyValue(ref _MaxReadingError90SymbolHandler, value, () => MaxReadingError90SymbolHandler);
            }
        }

        //最大允许误差数据百分数格式
        private string _MaxReadingErrorPercentStr90;
        public string MaxReadingErrorPercentStr90
        {
            get
            {

                return _MaxReadingErrorPercentStr90;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorPercentStr90, value, "MaxReadingErrorPercentStr90");

            }
        }

        private double _MaxReadingError;
        /// <summary>
        /// Main maximum reading error. Unlike the 0 and 90 variants, it derives three strings: one
        /// with the range unit, one without, and a percentage.
        /// </summary>
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                // The handler is fetched before the three strings change, so it is created and
                // wired to all three first.
                MaxReadingErrorSymbolHandler.IsAvailable = false;
                if (Double.IsNaN(value))
                {
                    // All three companions become "/" for NaN, which keeps them consistent with
                    // each other.
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                    MaxReadingErrorStrNoUnit = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    // The unit text comes from Range.Unit.ToString(). MaxReadingErrorStr and
                    // MaxReadingErrorStrNoUnit differ only in that suffix, and both carry the same
                    // rounding and sign.
                    MaxReadingErrorStr = GetBindingValueWithPlusSign(value, ErrorDecimalDigits, pressureGaugeInfo.Range.Unit.ToString());
                    MaxReadingErrorStrNoUnit = GetBindingValueWithPlusSign(value, ErrorDecimalDigits, string.Empty);
                    // Same span percentage as above. For example, 0.04 on a 0 to 4 range gives 1,
                    // which RoundDecimalByPressureAccuracy then rounds according to the gauge
                    // info.
                    MaxReadingErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo);

                }
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");


            }
        }

        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get
            {

                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }
        //最大允许误差数据Symbol绑定
        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;
        /// <summary>
        /// Lazily created handler that, once wired, watches MaxReadingErrorStr,
        /// MaxReadingErrorStrNoUnit and MaxReadingErrorPercentStr.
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
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStrNoUnit);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorPercentStr);


                }
                return _MaxReadingErrorSymbolHandler;
            }
            set
            {

                SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => MaxReadingErrorSymbolHandler);
            }
        }

        private string _MaxReadingErrorStrNoUnit;
        public string MaxReadingErrorStrNoUnit
        {
            get
            {
                return _MaxReadingErrorStrNoUnit;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStrNoUnit, value, "MaxReadingErrorStrNoUnit");
            }
        }
        private string _IndicationTolerance;
        /// <summary>
        /// Free tolerance text. No setter in this file writes it.
        /// </summary>
        public string IndicationTolerance
        {
            get
            {
                return _IndicationTolerance;
            }
            set
            {

                SetPropertyValue(ref _IndicationTolerance, value, "IndicationTolerance");
            }
        }
        //最大允许误差数据百分数格式
        private string _MaxReadingErrorPercentStr;
        public string MaxReadingErrorPercentStr
        {
            get
            {

                return _MaxReadingErrorPercentStr;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");

            }
        }

        #endregion
        #region 最大轻敲位移
        private double _MaxTappedChanges0;
        /// <summary>
        /// Maximum tapped change for the 0 strings. It has only one derived string, no percentage
        /// and no symbol handler.
        /// </summary>
        public double MaxTappedChanges0
        {
            get
            {
                return _MaxTappedChanges0;
            }
            set
            {
                // NaN stands for no result and becomes "/" without any access to UUTInfo.
                if (Double.IsNaN(value))
                {
                    MaxTappedChangesStr0 = "/";

                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    // DecimalDigitsRound.Round is used here instead of
                    // GetBindingValueWithPlusSign, so this text does not come from the plus-sign
                    // helper that the reading-error fields use.
                    MaxTappedChangesStr0 = DecimalDigitsRound.Round(value, ErrorDecimalDigits);

                }
                SetPropertyValue(ref _MaxTappedChanges0, value, "MaxTappedChanges0");
            }
        }

        private string _MaxTappedChangesStr0;
        public string MaxTappedChangesStr0
        {
            get
            {

                return _MaxTappedChangesStr0;
            }
            set
            {
                SetPropertyValue(ref _MaxTappedChangesStr0, value, "MaxTappedChangesStr0");
            }
        }
        private double _MaxTappedChanges90;
        /// <summary>
        /// Mirrors MaxTappedChanges0 for the 90 string, with the same NaN handling and rounding.
        /// </summary>
        public double MaxTappedChanges90
        {
            get
            {
                return _MaxTappedChanges90;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxTappedChangesStr90 = "/";

                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    MaxTappedChangesStr90 = DecimalDigitsRound.Round(value, ErrorDecimalDigits);

                }
                SetPropertyValue(ref _MaxTappedChanges90, value, "MaxTappedChanges90");
            }
        }

        private string _MaxTappedChangesStr90;
        public string MaxTappedChangesStr90
        {
            get
            {

                return _MaxTappedChangesStr90;
            }
            set
            {
                SetPropertyValue(ref _MaxTappedChangesStr90, value, "MaxTappedChangesStr90");
            }
        }
        private double _MaxTappedChanges;
        /// <summary>
        /// Main maximum tapped change. It derives three strings: with the unit, without it, and as
        /// a percentage of the span.
        /// </summary>
        public double MaxTappedChanges
        {
            get
            {
                return _MaxTappedChanges;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxTappedChangesStr = "/";
                    MaxTappedChangesStrNoUnit = "/";
                    MaxTappedChangesPercentStr = "/";

                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    // DecimalDigitsRound.GetBindingValue is used here, whereas the reading-error
                    // setters call GetBindingValueWithPlusSign. The empty-unit call on the next
                    // line gives the unitless form.
                    MaxTappedChangesStr = DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, pressureGaugeInfo.Range.Unit.ToString());
                    MaxTappedChangesStrNoUnit = DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, string.Empty);
                    // For a range from 0 to 2.5 and a tapped change of 0.025, this gives 0.025 /
                    // 2.5 * 100 = 1 before RoundDecimalByPressureAccuracy.
                    MaxTappedChangesPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo);

                }
                // As in the other setters, the derived strings change before the stored number.
                SetPropertyValue(ref _MaxTappedChanges, value, "MaxTappedChanges");
            }
        }

        private string _MaxTappedChangesStr;
        public string MaxTappedChangesStr
        {
            get
            {

                return _MaxTappedChangesStr;
            }
            set
            {
                SetPropertyValue(ref _MaxTappedChangesStr, value, "MaxTappedChangesStr");
            }
        }

        private string _MaxTappedChangesStrNoUnit;
        public string MaxTappedChangesStrNoUnit
        {
            get
            {
                return _MaxTappedChangesStrNoUnit;
            }
            set
            {
                SetPropertyValue(ref _MaxTappedChangesStrNoUnit, value, "MaxTappedChangesStrNoUnit");

            }
        }

        private string _MaxTappedChangesPercentStr;
        public string MaxTappedChangesPercentStr
        {
            get
            {
                return _MaxTappedChangesPercentStr;
            }
            set
            {
                SetPropertyValue(ref _MaxTappedChangesPercentStr, value, "MaxTappedChangesPercentStr");

            }
        }

        #endregion
        #region 最大回程误差
        private double _MaxHysteresisError0;
        /// <summary>
        /// Maximum hysteresis error for the 0 string, handled the same way as MaxTappedChanges0.
        /// </summary>
        public double MaxHysteresisError0
        {
            get
            {
                return _MaxHysteresisError0;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr0 = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    // Rounded to ErrorDecimalDigits with DecimalDigitsRound.Round, with no unit
                    // and no sign helper.
                    MaxHysteresisErrorStr0 = DecimalDigitsRound.Round(value, ErrorDecimalDigits);
                }
                SetPropertyValue(ref _MaxHysteresisError0, value, "MaxHysteresisError0");
            }
        }

        private string _MaxHysteresisErrorStr0;
        public string MaxHysteresisErrorStr0
        {
            get
            {

                return _MaxHysteresisErrorStr0;
            }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorStr0, value, "MaxHysteresisErrorStr0");
            }
        }

        private double _MaxHysteresisError90;
        /// <summary>
        /// Same as MaxHysteresisError0, written to MaxHysteresisErrorStr90.
        /// </summary>
        public double MaxHysteresisError90
        {
            get
            {
                return _MaxHysteresisError90;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr90 = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    MaxHysteresisErrorStr90 = DecimalDigitsRound.Round(value, ErrorDecimalDigits);
                }
                SetPropertyValue(ref _MaxHysteresisError90, value, "MaxHysteresisError90");
            }
        }

        private string _MaxHysteresisErrorStr90;
        public string MaxHysteresisErrorStr90
        {
            get
            {

                return _MaxHysteresisErrorStr90;
            }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorStr90, value, "MaxHysteresisErrorStr90");
            }
        }

        private double _MaxHysteresisError;
        /// <summary>
        /// Main maximum hysteresis error. It produces unit, unitless and percentage strings, and
        /// NaN turns all three into "/".
        /// </summary>
        public double MaxHysteresisError
        {
            get
            {
                return _MaxHysteresisError;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorStrNoUnit = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;

                    // The unit comes from the gauge range, so changing Range.Unit after this point
                    // does not refresh the stored text until the value is assigned again.
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, pressureGaugeInfo.Range.Unit.ToString());
                    MaxHysteresisErrorStrNoUnit = DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, string.Empty);
                    // Same span formula. For a range from -0.1 to 0.9, the span is 1.0, so a value
                    // of 0.005 gives 0.5.
                    MaxHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo);
                }
                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }
        private string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorStr
        {
            get
            {
                return _MaxHysteresisErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        private string _MaxHysteresisErrorStrNoUnit;
        public string MaxHysteresisErrorStrNoUnit
        {
            get
            {
                return _MaxHysteresisErrorStrNoUnit;
            }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorStrNoUnit, value, "MaxHysteresisErrorStrNoUnit");
            }
        }
        //最大回程误差数据百分数格式
        private string _MaxHysteresisErrorPercentStr;
        public string MaxHysteresisErrorPercentStr
        {
            get
            {
                return _MaxHysteresisErrorPercentStr;
            }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");

            }
        }
        #endregion
        #region 允许误差
        //示值误差
        private double _ToleranceOfReading0;
        /// <summary>
        /// Reading-error tolerance for the 0 strings. It produces a ±-prefixed unitless text and a
        /// ±-prefixed percentage text.
        /// </summary>
        public double ToleranceOfReading0
        {
            get
            {
                return _ToleranceOfReading0;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    // With NaN, both tolerance strings become "/" and no gauge info is needed.
                    ToleranceOfReadingStr0NoUnit = "/";
                    ToleranceOfReadingPercentStr0 = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;
                    // The magnitude is padded by TailComplementZeroToCertainDigits to
                    // StringToleranceDecimalDigits and prefixed with ±. The value's own sign is
                    // not stripped, so a negative input would show both signs.
                    ToleranceOfReadingStr0NoUnit = string.Format("±{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, StringToleranceDecimalDigits));
                    // The percentage is computed as for the error fields, then wrapped with a
                    // leading ± and the range unit text.
                    ToleranceOfReadingPercentStr0 = string.Format("±{0}{1}", RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo), pressureGaugeInfo.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfReading0, value, "ToleranceOfReading0");
            }
        }

        private string _ToleranceOfReadingStr0NoUnit;
        public string ToleranceOfReadingStr0NoUnit
        {
            get
            {
                return _ToleranceOfReadingStr0NoUnit;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingStr0NoUnit, value, "ToleranceOfReadingStr0NoUnit");
            }
        }

        //最大示值误差数据百分数格式
        private string _ToleranceOfReadingPercentStr0;
        public string ToleranceOfReadingPercentStr0
        {
            get
            {
                return _ToleranceOfReadingPercentStr0;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingPercentStr0, value, "ToleranceOfReadingPercentStr0");

            }
        }




        private double _ToleranceOfReading90;
        /// <summary>
        /// Same formatting as ToleranceOfReading0, for the 90 strings.
        /// </summary>
        public double ToleranceOfReading90
        {
            get
            {
                return _ToleranceOfReading90;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    ToleranceOfReadingStr90NoUnit = "/";
                    ToleranceOfReadingPercentStr90 = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;
                    // Uses StringToleranceDecimalDigits, not the ErrorDecimalDigits that the error
                    // fields use, so tolerances and errors can show different precision.
                    ToleranceOfReadingStr90NoUnit = string.Format("±{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, StringToleranceDecimalDigits));
                    ToleranceOfReadingPercentStr90 = string.Format("±{0}{1}", RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo), pressureGaugeInfo.Range.Unit.ToString());
                }
                SetPropertyValue(ref _ToleranceOfReading90, value, "ToleranceOfReading90");
            }
        }

        private string _ToleranceOfReadingStr90NoUnit;
        public string ToleranceOfReadingStr90NoUnit
        {
            get
            {
                return _ToleranceOfReadingStr90NoUnit;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingStr90NoUnit, value, "ToleranceOfReadingStr90NoUnit");
            }
        }

        //最大示值误差数据百分数格式
        private string _ToleranceOfReadingPercentStr90;
        public string ToleranceOfReadingPercentStr90
        {
            get
            {
                return _ToleranceOfReadingPercentStr90;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingPercentStr90, value, "ToleranceOfReadingPercentStr90");

            }
        }

        private double _ToleranceOfReading;
        /// <summary>
        /// Main reading tolerance. It yields a ±-prefixed text with the unit and a percentage text.
        /// </summary>
        public double ToleranceOfReading
        {
            get
            {
                return _ToleranceOfReading;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    ToleranceOfReadingStr = "/";
                    ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;
                    // Here the unit is appended directly after the padded number, for example ±
                    // followed by the digits and then Range.Unit.ToString().
                    ToleranceOfReadingStr = string.Format("±{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, StringToleranceDecimalDigits), pressureGaugeInfo.Range.Unit.ToString());
                    // Unlike the 0 and 90 variants, this percentage string gets no ± prefix. It is
                    // exactly what RoundDecimalByPressureAccuracy returns for value / span * 100.
                    ToleranceOfReadingPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 100, pressureGaugeInfo);
                }
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        private string _ToleranceOfReadingStr;
        public string ToleranceOfReadingStr
        {
            get
            {
                return _ToleranceOfReadingStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        //最大示值误差数据百分数格式
        private string _ToleranceOfReadingPercentStr;
        public string ToleranceOfReadingPercentStr
        {
            get
            {
                return _ToleranceOfReadingPercentStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");

            }
        }

        //轻敲位移
        private double _ToleranceOfTappedChanges0;
        /// <summary>
        /// Tapped-change tolerance for the 0 string. It has one unitless text and, unlike the
        /// reading tolerances, no ± sign and no percentage.
        /// </summary>
        public double ToleranceOfTappedChanges0
        {
            get
            {
                return _ToleranceOfTappedChanges0;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    ToleranceOfTappedChangesStr0NoUnit = "/";

                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;
                    // string.Format with a lone placeholder passes the padded digits through
                    // unchanged, so the text is only the value padded to
                    // StringToleranceDecimalDigits.
                    ToleranceOfTappedChangesStr0NoUnit = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, StringToleranceDecimalDigits));
                }
                SetPropertyValue(ref _ToleranceOfTappedChanges0, value, "ToleranceOfTappedChanges0");
            }
        }

        private string _ToleranceOfTappedChangesStr0NoUnit;
        public string ToleranceOfTappedChangesStr0NoUnit
        {
            get
            {
                return _ToleranceOfTappedChangesStr0NoUnit;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfTappedChangesStr0NoUnit, value, "ToleranceOfTappedChangesStr0NoUnit");
            }
        }
        private double _ToleranceOfTappedChanges90;
        /// <summary>
        /// Mirrors ToleranceOfTappedChanges0 for the 90 string, with the same "/" for NaN and the
        /// same padding.
        /// </summary>
        public double ToleranceOfTappedChanges90
        {
            get
            {
                return _ToleranceOfTappedChanges90;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    ToleranceOfTappedChangesStr90NoUnit = "/";

                }
                else
                {
                    var pressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;
                    ToleranceOfTappedChangesStr90NoUnit = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, StringToleranceDecimalDigits));
                }
                // The tolerance is stored last, after its display string, in keeping with every
                // other numeric setter in this class.
                SetPropertyValue(ref _ToleranceOfTappedChanges90, value, "ToleranceOfTappedChanges90");
            }
        }

        private string _ToleranceOfTappedChangesStr90NoUnit;
        public string ToleranceOfTappedChangesStr90NoUnit
        {
            get
            {
                return _ToleranceOfTappedChangesStr90NoUnit;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfTappedChangesStr90NoUnit, value, "ToleranceOfTappedChangesStr90NoUnit");
            }
        }
        #endregion
    }

}
