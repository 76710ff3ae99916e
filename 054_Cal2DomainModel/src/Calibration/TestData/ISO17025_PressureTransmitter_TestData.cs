/*
 * Holds the round-trip calibration data for a pressure transmitter under test. It builds one
 * set-point record per profile point and cycle, and checks and calculates each record's reading
 * and hysteresis errors against a full-scale-percent tolerance. It then gathers per-point and
 * overall maxima into pass/fail statuses. Initialize clears results and derives decimal digits
 * from the UUT info; InitilizeProfile then creates PressureData and PressureDataFinalResult, and
 * InitilizeGroupedTestDataList wraps the records for grouped display. Calculate resets the maxima,
 * computes tolerances, runs CalculateAllSetpoints only when reading error is tested, and turns the
 * two item statuses into TestResult.
 */
using System.Collections.Generic;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;
using System;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Most members cast UUTInfo to PressureTransmitterInfo and dereference it without a null
    /// check, so an instance is expected to carry pressure transmitter info once UUTInfo is set.
    /// </summary>
    [Serializable]
    public class ISO17025_PressureTransmitter_TestData : TestDataBase
    {
        #region Propertys
        /// <summary>
        /// One record per (profile point, cycle) pair, built in InitilizeProfile. SequenceNumber is
        /// the point index plus one and CycleIndex is the cycle. The per-point aggregation in
        /// CalculateAllSetpointsError relies on that numbering.
        /// </summary>
        private ObservableCollection<RoundTripPressureTransmitterSetPointData> _PressureData;
        /// <summary>
        /// Excluded from serialization, so after deserialization the grouped view is null until
        /// InitilizeGroupedTestDataList runs again.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// Display strings for the maxima and tolerances. They are written by the setters of the
        /// matching double properties ("/" when the value is NaN), and two of them are later
        /// rewritten by ReplaceLeftSymbolWithPlusMinus.
        /// </summary>
        private string _MaxReadingErrorStr;
        private string _MaxReadingErrorPercentStr;
        private string _MaxHysteresisErrorStr;
        private string _MaxHysteresisErrorPercentStr;
        /// <summary>
        /// Starts at 0 rather than NaN, but Clear (run by Initialize from both constructors) resets
        /// it to NaN along with the other maxima and tolerances.
        /// </summary>
        private double _MaxPressureReadingError;
        private string _MaxPressureReadingErrorStr;
        private string _MaxPressureHysteresisErrorStr;
        private double _ToleranceOfReading;
        private string _ToleranceOfReadingStr;
        private double _ToleranceOfHysteresisError;
        private string _ToleranceOfHysteresisErrorStr;
        private double _PressureToleranceOfReading;
        private string _PressureToleranceOfReadingStr;
        private double _PressureToleranceOfHysteresisError;
        private string _PressureToleranceOfHysteresisErrorStr;




        /// <summary>
        /// Chooses which tolerance formula GetSingleSetPointTolerance and
        /// GetElectricSingleSetPointTolerance_TAR apply for the one transmitter type they
        /// special-case. Initialize copies it from the UUT info's HARTProcessItem; the default is
        /// PV.
        /// </summary>
        public HART SelectedHARTProcessItem
        {
            get { return _SelectedHARTProcessItem; }
            set { SetPropertyValue<HART>(ref _SelectedHARTProcessItem, value, () => SelectedHARTProcessItem); }
        }
        private HART _SelectedHARTProcessItem = HART.PV;

        /// <summary>
        /// Check flags set by InitialCalibrationItemsByProfile and InitialCalibrationItems;
        /// IsShowHysteresis is recomputed from the profile's division method in InitilizeProfile.
        /// </summary>
        private bool _IsCheckReadingError = false;
        private bool _IsCheckHysteresisError = false;
        private bool _IsShowHysteresis = true;

        /// <summary>
        /// These two statuses are the whole of TestItemStatusList. Pass/UnPass are written only by
        /// CalculateAllSetpointsError, and NotCalibration means that item is skipped in validation
        /// and calculation.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// One entry per profile point, matched to points by CalibrationPoint.SequenceNumber in
        /// CalculateAllSetpointsError and used for uncertainty and historical data.
        /// </summary>
        private ObservableCollection<SetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
        /// <summary>
        /// NaN means "not calculated"; the setters show it as "/".
        /// </summary>
        private double _MaxReadingError = double.NaN;
        private double _MaxHysteresisError = double.NaN;
        private double _MaxPressureHysteresisError = double.NaN;
        /// <summary>
        /// Both flags start true; each assignment through the property also re-runs
        /// SetIsCalibrationDataPass.
        /// </summary>
        private bool _IsReadingErrorPass = true;
        private bool _IsHysteresisErrorPass = true;
        private bool _isCalibrationDataPass = true;
        /// <summary>
        /// Stays Unknown until SetIsCalibrationDataPass finds valid data; Clear puts it back to
        /// Unknown.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        #endregion

        #region Constructor
        /// <summary>
        /// Initialize clears the results and returns right after Clear while UUTInfo is null, so no
        /// records exist until it is called again with UUT info present.
        /// </summary>
        public ISO17025_PressureTransmitter_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs after the base constructor, so it can read UUTInfo and Profile as the
        /// base leaves them and build the records from them.
        /// </summary>
        public ISO17025_PressureTransmitter_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #endregion

        #region Method
        /// <summary>
        /// Builds a new list on every read, in the order reading error then hysteresis error.
        /// Adding to or changing the returned list has no effect on the statuses.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get { return new List<CalibrationRecordTestItemStatus> { TestItemOfReadingError, TestItemOfHysteresisError }; }
        }



        /// <summary>
        /// Set to the localized pass text, to a "tolerance / max error" text on failure, or to "/"
        /// when not every record is valid.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// Reading error is always switched on. Hysteresis is switched off only for a one-way
        /// profile (whose descending reference values InitilizeProfile leaves NaN). A null profile
        /// or any other division method turns it on with status InCalibration.
        /// </summary>
        public void InitialCalibrationItemsByProfile()
        {
            IsCheckReadingError = true;
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            if (Profile != null && Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                IsCheckHysteresisError = false;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                IsCheckHysteresisError = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            }
        }


        /// <summary>
        /// Applies the profile defaults first, then lets the setting with code "HysteresisError"
        /// override the hysteresis item. Example: a round-trip profile with that setting at
        /// NotCalibration sets IsCheckHysteresisError false and parses its StatusID into
        /// TestItemOfHysteresisError. If the setting is missing, or the profile already turned
        /// hysteresis off, the status becomes NotCalibration.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItemsByProfile();

            CalibrationItem spanLinearity = null;

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;

            spanLinearity = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();

            // IsCheckHysteresisError here is the value just set by
            // InitialCalibrationItemsByProfile, so a one-way profile always ends in the else
            // branch.
            if (spanLinearity != null && IsCheckHysteresisError)
            {
                if (spanLinearity.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;

                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass
                     && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    // Any status other than InCalibration is copied from the setting, and the
                    // hysteresis check is turned off.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(spanLinearity.SelectedStatus.StatusID);
                }
            }
            else
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
        }

        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { SetPropertyValue<bool>(ref _IsCheckReadingError, value, () => IsCheckReadingError); }
        }

        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue<bool>(ref _IsCheckHysteresisError, value, () => IsCheckHysteresisError); }
        }

        public bool IsShowHysteresis
        {
            get { return _IsShowHysteresis; }
            set { SetPropertyValue<bool>(ref _IsShowHysteresis, value, () => IsShowHysteresis); }
        }

        /// <summary>
        /// When SetPropertyValue returns true and the new value is NotCalibration, hysteresis is
        /// forced to NotCalibration too. Disabling reading error therefore disables both items;
        /// setting reading error back does not re-enable hysteresis.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfReadingError, value, () => TestItemOfReadingError, true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfHysteresisError, value, () => TestItemOfHysteresisError, true); }
        }

        public ObservableCollection<RoundTripPressureTransmitterSetPointData> PressureData
        {
            get { return _PressureData; }
            set { SetPropertyValue<ObservableCollection<RoundTripPressureTransmitterSetPointData>>(ref _PressureData, value, () => PressureData); }
        }

        /// <summary>
        /// Grouped by "CycleNumber" in InitilizeGroupedTestDataList; it is replaced, not updated,
        /// whenever PressureData is rebuilt.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue<ListCollectionView>(ref _GroupedTestDataList, value, () => GroupedTestDataList); }
        }

        /// <summary>
        /// Replaced in InitilizeProfile and extended in CalculateAllSetpointsError when a profile
        /// point has no matching entry.
        /// </summary>
        public ObservableCollection<SetPointFinalResult> PressureDataFinalResult
        {
            get { return _PressureDataFinalResult; }
            set { _PressureDataFinalResult = value; }
        }



        /// <summary>
        /// The display strings are written before the value is stored. A non-NaN value shows with a
        /// plus sign in the output-signal unit. Its percentage is taken against the full range: the
        /// output span URV−LRV for electric signal data, otherwise the absolute pressure span.
        /// Example: 4–20 output, value 0.032 → 0.032 / 16 × 100 = 0.2, formatted with two digits
        /// and "%".
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    MaxReadingErrorStr = GetBindingValueWithPlusSign(value, UUTDecimalDigits, pressureTransmitterInfo.GetOutputSignalUnit());

                    double fullRange;
                    if (pressureTransmitterInfo.IsElectricSignalData)
                        fullRange = pressureTransmitterInfo.OutputSignal.URV - pressureTransmitterInfo.OutputSignal.LRV;
                    else
                        fullRange = Math.Abs(pressureTransmitterInfo.Range.Up.P - pressureTransmitterInfo.Range.Down.P);
                    MaxReadingErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(fullRange) * 100, 2, "%");
                }
                SetPropertyValue<double>(ref _MaxReadingError, value, () => MaxReadingError);
            }
        }

        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue<string>(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr); }
        }

        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue<string>(ref _MaxReadingErrorPercentStr, value, () => MaxReadingErrorPercentStr); }
        }

        /// <summary>
        /// Same as MaxReadingError except that the value is formatted without a forced plus sign,
        /// because per-point hysteresis errors are stored as absolute values.
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, pressureTransmitterInfo.GetOutputSignalUnit());

                    double fullRange;
                    if (pressureTransmitterInfo.IsElectricSignalData)
                        fullRange = pressureTransmitterInfo.OutputSignal.URV - pressureTransmitterInfo.OutputSignal.LRV;
                    else
                        fullRange = Math.Abs(pressureTransmitterInfo.Range.Up.P - pressureTransmitterInfo.Range.Down.P);
                    MaxHysteresisErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(fullRange) * 100, 2, "%");
                }
                SetPropertyValue<double>(ref _MaxHysteresisError, value, () => MaxHysteresisError);
            }
        }

        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue<string>(ref _MaxHysteresisErrorStr, value, () => MaxHysteresisErrorStr); }
        }

        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue<string>(ref _MaxHysteresisErrorPercentStr, value, () => MaxHysteresisErrorPercentStr); }
        }

        /// <summary>
        /// Pressure-domain maximum, formatted with UUTDecimalDigits2 in the unit of the range's
        /// lower bound. It is assigned only for electric signal data, so otherwise it stays NaN
        /// after Clear or Calculate.
        /// </summary>
        public double MaxPressureReadingError
        {
            get { return _MaxPressureReadingError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxPressureReadingErrorStr = "/";
                }
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    // The null-conditional chain leaves the unit empty when Range or Down is null,
                    // but pressureTransmitterInfo itself is dereferenced directly.
                    MaxPressureReadingErrorStr = GetBindingValueWithPlusSign(value, UUTDecimalDigits2,pressureTransmitterInfo.Range?.Down?.SUnit);
                  }
                SetPropertyValue<double>(ref _MaxPressureReadingError, value, () => MaxPressureReadingError);
            }
        }

        public string MaxPressureReadingErrorStr
        {
            get { return _MaxPressureReadingErrorStr; }
            set { SetPropertyValue<string>(ref _MaxPressureReadingErrorStr, value, () => MaxPressureReadingErrorStr); }
        }

        /// <summary>
        /// Counterpart of MaxPressureReadingError for hysteresis, also only assigned for electric
        /// signal data and shown without a plus sign.
        /// </summary>
        public double MaxPressureHysteresisError
        {
            get { return _MaxPressureHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxPressureHysteresisErrorStr = "/";
                }
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    MaxPressureHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits2,pressureTransmitterInfo.Range?.Down?.SUnit);
                }
                SetPropertyValue<double>(ref _MaxPressureHysteresisError, value, () => MaxPressureHysteresisError);
            }
        }
        public string MaxPressureHysteresisErrorStr
        {
            get { return _MaxPressureHysteresisErrorStr; }
            set { SetPropertyValue<string>(ref _MaxPressureHysteresisErrorStr, value, () => MaxPressureHysteresisErrorStr); }
        }

        /// <summary>
        /// NaN is handled before the decimal cast because converting NaN to decimal throws
        /// OverflowException. Through decimal, a double is printed with at most 15 significant
        /// digits, so 0.016 shows as "±0.016" followed by the output-signal unit.
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfReadingStr = "/";
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    ToleranceOfReadingStr = string.Format("±{0}{1}", ((decimal)value).ToString(), pressureTransmitterInfo.GetOutputSignalUnit());
                }
                SetPropertyValue<double>(ref _ToleranceOfReading, value, () => ToleranceOfReading);
            }
        }

        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set { SetPropertyValue<string>(ref _ToleranceOfReadingStr, value, () => ToleranceOfReadingStr); }
        }

        /// <summary>
        /// Hysteresis tolerance text has no "±" because it is compared against absolute hysteresis
        /// errors.
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfHysteresisErrorStr = "/";
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", ((decimal)value).ToString(),  pressureTransmitterInfo.GetOutputSignalUnit());
                }
                SetPropertyValue<double>(ref _ToleranceOfHysteresisError, value, () => ToleranceOfHysteresisError);
            }
        }

        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue<string>(ref _ToleranceOfHysteresisErrorStr, value, () => ToleranceOfHysteresisErrorStr); }
        }
        
        /// <summary>
        /// Pressure-domain tolerance, shown with "±" in the unit of the range's lower bound; it is
        /// a number only for electric signal data.
        /// </summary>
        public double PressureToleranceOfReading
        {
            get { return _PressureToleranceOfReading; }
            set
            {
                if (double.IsNaN(value))
                    PressureToleranceOfReadingStr = "/";
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    PressureToleranceOfReadingStr = string.Format("±{0}{1}", ((decimal)value).ToString(), pressureTransmitterInfo.Range?.Down?.SUnit);
                  }
                SetPropertyValue<double>(ref _PressureToleranceOfReading, value, () => PressureToleranceOfReading);
            }
        }

        public string PressureToleranceOfReadingStr
        {
            get { return _PressureToleranceOfReadingStr; }
            set { SetPropertyValue<string>(ref _PressureToleranceOfReadingStr, value, () => PressureToleranceOfReadingStr); }
        }

        public double PressureToleranceOfHysteresisError
        {
            get { return _PressureToleranceOfHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                    PressureToleranceOfHysteresisErrorStr = "/";
                else
                {
                    var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
                    PressureToleranceOfHysteresisErrorStr = string.Format("{0}{1}", ((decimal)value).ToString(), pressureTransmitterInfo.Range?.Down?.SUnit);
                }
                SetPropertyValue<double>(ref _PressureToleranceOfHysteresisError, value, () => PressureToleranceOfHysteresisError);
            }
        }

        public string PressureToleranceOfHysteresisErrorStr
        {
            get { return _PressureToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue<string>(ref _PressureToleranceOfHysteresisErrorStr, value, () => PressureToleranceOfHysteresisErrorStr); }
        }

        /// <summary>
        /// Reading tolerances are computed only when the reading status is neither Unknown nor
        /// NotCalibration, and hysteresis tolerances only under the same rule for the hysteresis
        /// status. Example: 0–1 pressure range, 4–20 output, FSPercent 0.1 → ToleranceOfReading 16
        /// × 0.1 × 0.01 = 0.016 and PressureToleranceOfReading 1 × 0.1 × 0.01 = 0.001.
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown && TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
               
                ToleranceOfReading = GetSingleSetPointTolerance(null);
                
                if (pressureTransmitterInfo.IsElectricSignalData)
                    PressureToleranceOfReading = GetPressureTolerance();
                else
                    PressureToleranceOfReading = double.NaN;
            }
            else
            {
                ToleranceOfReading = double.NaN;
                PressureToleranceOfReading = double.NaN;
            }

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The hysteresis tolerance is the absolute reading tolerance. If reading error was
                // not computed it is NaN, and Math.Abs(NaN) is NaN.
                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
                if (pressureTransmitterInfo.IsElectricSignalData)
                    PressureToleranceOfHysteresisError = Math.Abs(PressureToleranceOfReading);
                else
                    PressureToleranceOfHysteresisError = double.NaN;
            }
            else
            {
                ToleranceOfHysteresisError = double.NaN;
                PressureToleranceOfHysteresisError = double.NaN;
            }
        }
        #endregion


        /// <summary>
        /// Enumerable.All stops at the first invalid record, so later records keep their old
        /// validity flags. It returns true for an empty collection and throws if PressureData is
        /// null.
        /// </summary>
        public bool IsValidPressureData()
        {
            return PressureData.All(spData =>
            {
                return ValidSingleSetPoint(spData);
            });
        }



        /// <summary>
        /// Reference digits are one more than the UUT digits when the output is itself a pressure.
        /// Otherwise they come from the range's GetRoundDigits(6), and if neither branch applies
        /// they keep their previous value. For electric data UUTDecimalDigits2 is one less than the
        /// reference digits, floored at zero: 4 → 3, 0 → 0.
        /// </summary>
        public override void Initialize()
        {
            Clear();

            if (UUTInfo == null)
                return;

            var pressureInfo = this.UUTInfo as PressureTransmitterInfo;
            SelectedHARTProcessItem = pressureInfo.HARTProcessItem;
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureInfo.Resolution);

            if (pressureInfo.OutputSignal.Type == SignalType.Pressure)
            {
                ReferenceDecimalDigits = UUTDecimalDigits + 1;
            }
            else if (pressureInfo.Range != null && !pressureInfo.Range.IsEmpty())
            {
                ReferenceDecimalDigits = pressureInfo.Range.GetRoundDigits(6);
            }
            if (pressureInfo.IsElectricSignalData)
            {
                UUTDecimalDigits2 = ReferenceDecimalDigits > 0 ? ReferenceDecimalDigits - 1 : 0;
            }

            // 4. 用选择的Profile初始化DataBase对象
            InitilizeProfile();

       

            //5. 初始化GroupedTestDataList对象
            InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// Discards every existing record and final result and rebuilds them from the profile,
        /// point by point. Example: 5 points and 3 cycles give 15 records (SequenceNumber 1–5, each
        /// with CycleIndex 0–2) and 5 final results. With a null profile or null point list, both
        /// collections stay empty.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue = false)
        {
            InitialCalibrationItemsByProfile();
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
            PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();

            if (Profile != null && Profile.Points != null)
            {
                for (var i = 0; i < Profile.Points.Count; i++)
                {
                    var sfData = new SetPointFinalResult();
                    for (var j = 0; j < Profile.Cycles; j++)
                    {
                        var spData = new RoundTripPressureTransmitterSetPointData();
                        // The back reference is assigned before GetTolerance is called on the new
                        // record.
                        spData.TestData = this;

                        //2. Profile
                        spData.CycleIndex = j;
                        spData.SequenceNumber = i + 1;
                        spData.SetPoint = Profile.Points[i].SetPoint;
                        spData.ToleranceOfReading = spData.GetTolerance();
                        spData.PressureToleranceOfReading = GetPressureTolerance();
                        //3. 参考值
                        if (isInitilizeRefValue)
                        {
                           spData.AscRefValue = Profile.Points[i].SetPoint;
                            if (Profile != null && Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                                spData.DescRefValue = double.NaN;
                            else
                                spData.DescRefValue = Profile.Points[i].SetPoint;
                        }
                        // The nominal value is the set point converted through the UUT's
                        // PressureToEMF.
                        spData.NominalValue = (this.UUTInfo as PressureTransmitterInfo).PressureToEMF(Profile.Points[i].SetPoint);

                        //5. 校准点
                        spData.CalibrationPoint = Profile.Points[i];
                        PressureData.Add(spData);
                    }
                    sfData.SetPoint = Profile.Points[i].SetPoint;
                    sfData.CalibrationPoint = Profile.Points[i];
                    PressureDataFinalResult.Add(sfData);
                }
            
                // Rounding is applied to the calibration points the records share with the
                // profile.
                Profile.RoundSetPoint(this.PressureData.Select(t => t.CalibrationPoint), this);

                // The final results are numbered by SequencingService after all of them are added.
                SequencingService.SetCollectionSequence<SetPointFinalResult>(PressureDataFinalResult);
                // Hysteresis columns are shown for every division method except one-way.
                IsShowHysteresis = Profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay;
            }
        }

        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null)
                return;
            // Groups the records by the "CycleNumber" property; does nothing while PressureData is
            // null.
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        /// <summary>
        /// The chained assignment runs right to left, so each of the eight properties receives NaN
        /// through its setter and its display string becomes "/". Existing records are kept, and
        /// each record's measured data is cleared.
        /// </summary>
        public override void Clear()
        {
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            MaxHysteresisError = MaxReadingError = MaxPressureHysteresisError = MaxPressureReadingError = ToleranceOfHysteresisError = ToleranceOfReading = PressureToleranceOfHysteresisError = PressureToleranceOfReading = double.NaN;

            if (PressureData != null)
            {
                foreach (var item in PressureData)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Returns false when both items are NotCalibration. Example: statuses [NotCalibration,
        /// NotCalibration] give a count of 2, which equals the list size. When reading error is
        /// tested, every record must pass ValidData and an empty or null PressureData is invalid.
        /// When reading error alone is NotCalibration, the result is true without checking any
        /// record.
        /// </summary>
        public override bool IsValidData()
        {
            bool bReturn = true;
            var notCalibrationCount = TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (TestItemStatusList.Count == notCalibrationCount)
                return false;

            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (PressureData != null && PressureData.Count > 0)
                {
                    foreach (var item in PressureData)
                    {
                        // The back reference is reattached before each record validates itself,
                        // and the loop stops at the first invalid record.
                        item.TestData = this;
                        if (!item.ValidData())
                        {
                            bReturn = false;
                            break;
                        }
                    }
                }
                else
                {
                    bReturn = false;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Forwards AssignmentData to each record; does nothing while PressureData is null.
        /// </summary>
        public override void AssignmentData()
        {
            if (PressureData == null)
                return;

            foreach (var item in PressureData)
            {
                item.AssignmentData();
            }
        }

        /// <summary>
        /// Forwards DataToBindingStrings to each record; does nothing while PressureData is null.
        /// </summary>
        public override void DataToBindingStrings()
        {
            if (PressureData == null)
                return;

            foreach (var item in PressureData)
            {
                item.DataToBindingStrings();
            }
        }

        /// <summary>
        /// Calculates only when there is at least one record and every record's ValidData is true;
        /// it then returns the failure text built by CalculateAllSetpointsError. Otherwise it
        /// returns an empty string, sets both messages to "/" and puts the statuses back to
        /// InCalibration, while a NotCalibration hysteresis status is left as it is.
        /// </summary>
        public string CalculateAllSetpoints()
        {
            StringBuilder sb = new StringBuilder();

            bool isAllDataValid = PressureData.Count > 0 && PressureData.All(spData => spData.ValidData());
            if (isAllDataValid)
            {
                foreach (var item in PressureData)
                {
                    item.Calculate();
                }

                sb = CalculateAllSetpointsError();
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if(TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                ReadingErrorResultMessage = HysteresisErrorResultMessage = "/";
            }
            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds each point's final result from the records whose SequenceNumber equals the
        /// point index plus one, then derives the overall maxima and statuses. It returns one
        /// localized line per failed item. It calls CalculateToleranceOfPressureData first because
        /// every pass comparison below reads those tolerances.
        /// </summary>
        public StringBuilder CalculateAllSetpointsError()
        {
            CalculateToleranceOfPressureData();
            StringBuilder sb = new StringBuilder();                    
            var pressureTransmitterInfo = this.UUTInfo as PressureTransmitterInfo;
            bool isElectricSignalData = pressureTransmitterInfo.IsElectricSignalData;

            List<double> asList = new List<double>();
            List<double> hsList = new List<double>();
            
            for (int i = 0; i < Profile.Points.Count; i++)
            {
                // Reuses the final result with the same sequence number and clears it, or appends
                // a new one when none matches.
                var sfData = (from p in PressureDataFinalResult where p.CalibrationPoint.SequenceNumber == Profile.Points[i].SequenceNumber select p).FirstOrDefault();
                if (sfData == null)
                {
                    sfData = new SetPointFinalResult();
                    sfData.SetPoint = Profile.Points[i].SetPoint;
                    PressureDataFinalResult.Add(sfData);
                }
                else
                {
                    sfData.ClearResultData();
                }
                sfData.CalibrationPoint = Profile.Points[i];
                // Reading-error maxima use GetAbsMaxValue. The pressure-domain lists asList and
                // hsList get one entry per point only for electric signal data.
                sfData.MaxReadingError = PressureDataCalculator.GetAbsMaxValue((from pData in PressureData where pData.SequenceNumber == i+1 select pData.ReadingError).ToList());
                if (isElectricSignalData)
                {
                    asList.Add(PressureDataCalculator.GetAbsMaxValue((from pData in PressureData where pData.SequenceNumber == i + 1 select pData.PressureReadingError).ToList()));
                }
                sfData.MaxReadingErrorPercent = PressureDataCalculator.GetAbsMaxValue((from pData in PressureData where pData.SequenceNumber == i + 1 select pData.ReadingErrorPercent).ToList());
                sfData.MaxReadingErrorString = DecimalDigitsRound.RoundDeviation45(sfData.MaxReadingError, UUTDecimalDigits);

                // Comparisons with NaN are false, so a NaN maximum or a NaN tolerance marks the
                // point as failed.
                sfData.IsReadingErrorPass = Math.Abs(sfData.MaxReadingError) <= ToleranceOfReading;

                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Plain Max is enough here because CalculateSingleSetPoint stores each
                    // HysteresisError as an absolute value.
                    sfData.MaxHysteresisError = (from pData in PressureData where pData.SequenceNumber == i + 1 select pData.HysteresisError).Max();
                    if (isElectricSignalData)
                    {
                        hsList.Add((from pData in PressureData where pData.SequenceNumber == i + 1 select pData.PressureHysteresisError).Max());
                    }
                    sfData.MaxHysteresisErrorString = DecimalDigitsRound.Round45(sfData.MaxHysteresisError, UUTDecimalDigits);
                    sfData.MaxHysteresisErrorPercent = PressureDataCalculator.GetAbsMaxValue((from pData in PressureData where pData.SequenceNumber == i + 1 select pData.HysteresisErrorPercent).ToList());

                    sfData.IsHysteresisErrorPass = Math.Abs(sfData.MaxHysteresisError) <= ToleranceOfHysteresisError;                    
                }
            }
            // Rounding is applied again to the final results' calibration points once they are all
            // assigned.
            Profile.RoundSetPoint(this.PressureDataFinalResult.Select(t => t.CalibrationPoint), this);


            bool hasError = false;
            // The MaxReadingError setter rewrites MaxReadingErrorStr, so the ± replacement must
            // come after the assignment or it would be overwritten. The same ordering holds for
            // the pressure maximum below.
            MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select(spData => spData.MaxReadingError).ToList(), ref hasError);
            if (hasError)
                MaxReadingErrorStr = ReplaceLeftSymbolWithPlusMinus(MaxReadingErrorStr);
            if(isElectricSignalData)
            {
                MaxPressureReadingError = PressureDataCalculator.GetAbsMaxValue(asList, ref hasError);
                if (hasError)
                    MaxPressureReadingErrorStr = ReplaceLeftSymbolWithPlusMinus(MaxPressureReadingErrorStr);
            }

            // The item status is taken from every record's own IsReadingPass, not from the
            // per-point flags set above. On failure the message combines the tolerance and maximum
            // strings, and a formatted line with the raw numbers and output unit is added to the
            // result.
            var isReadingPass = PressureData.All(spData => spData.IsReadingPass);
            if (isReadingPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;
                sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"), ToleranceOfReading, MaxReadingError, pressureTransmitterInfo.OutputSignal.Unit.ToString()));
            }

            // When hysteresis is NotCalibration, this block is skipped and the hysteresis maxima
            // keep their earlier values (NaN after Clear or Calculate).
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select(spData => spData.MaxHysteresisError).ToList());
                if (isElectricSignalData)
                {
                    MaxPressureHysteresisError = PressureDataCalculator.GetAbsMaxValue(hsList);
                }

                var isHysteresisPass = PressureData.All(spData => spData.IsHysteresisPass);

                if (isHysteresisPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT"), ToleranceOfHysteresisError, MaxHysteresisError, pressureTransmitterInfo.OutputSignal.Unit.ToString()));
                }
            }
            // Each assignment to these flags triggers SetIsCalibrationDataPass, which in turn runs
            // IsValidData over the records.
            if (!double.IsNaN(MaxReadingError))
                IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            if (!double.IsNaN(MaxHysteresisError))
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            return sb;

        }

        /// <summary>
        /// Recomputes the pressure digits and resets all maxima and tolerances, then calculates.
        /// TestResult is Pass only when each item is Pass or NotCalibration. Example: [Pass,
        /// NotCalibration] → Pass; [Pass, InCalibration] → UnPass, which is what results when not
        /// all records are valid.
        /// </summary>
        public override bool Calculate()
        {
            if (UUTInfo != null )
            {
                var pressureInfo = this.UUTInfo as PressureTransmitterInfo;
                if (pressureInfo.IsElectricSignalData)
                {
                    UUTDecimalDigits2 = ReferenceDecimalDigits > 0 ? ReferenceDecimalDigits - 1 : 0;
                }
            }

            StringBuilder errorMessage = new StringBuilder();
            MaxHysteresisError = MaxReadingError = MaxPressureHysteresisError = MaxPressureReadingError = ToleranceOfHysteresisError = ToleranceOfReading = PressureToleranceOfHysteresisError = PressureToleranceOfReading = double.NaN;
            CalculateToleranceOfPressureData();
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // With reading error set to NotCalibration, nothing is calculated. The hysteresis
                // status is then NotCalibration too (through the setter cascade), so the result is
                // Pass.
                errorMessage.AppendLine(CalculateAllSetpoints());
            }

            NoPassContent = errorMessage.ToString();

            // Judge the test result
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
        /// False only when an item holds a status other than Pass, NotCalibration or InCalibration,
        /// such as UnPass. Unlike IsPass, unfinished items count as acceptable here.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            var isAllCalibrationItemsPass = new List<CalibrationRecordTestItemStatus> { TestItemOfReadingError, TestItemOfHysteresisError }
                                            .All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);

            return isAllCalibrationItemsPass;
        }

        /// <summary>
        /// Applies the same rule as Calculate to the current statuses, without recalculating, and
        /// stores the outcome in TestResult.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool notPassItem = false;
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    notPassItem = true;
                    break;
                }
            }
            TestResult = notPassItem ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// Returns the failure text stored by the last Calculate; it is empty after Clear.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }


        /// <summary>
        /// Reattaches this object as each record's TestData; useful after the records were loaded
        /// or deserialized apart from it.
        /// </summary>
        public override void DataMapping()
        {
            if (PressureData != null)
            {
                foreach (var item in PressureData)
                {
                    item.TestData = this;
                }
            }
        }

        /// <summary>
        /// The spData argument is not used. The tolerance is the full range (output span for
        /// electric data, else pressure span) × FSPercent / 100, rounded to 8 decimals. For the one
        /// transmitter type ID tested here, the HART item overrides it: PV uses the pressure span,
        /// AO and LOOP use 16 × FSPercent / 100 (FSPercent 0.25 → 0.04), and Percent returns
        /// FSPercent itself. Other HART items keep the general value.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var pressureInfo = this.UUTInfo as PressureTransmitterInfo;
            double fullRange;
            if (pressureInfo.IsElectricSignalData)
            {
                fullRange = pressureInfo.OutputSignal.URV - pressureInfo.OutputSignal.LRV;
            }
            else
            {
                fullRange = Math.Abs(pressureInfo.Range.Up.P - pressureInfo.Range.Down.P);
            }

            var tar = pressureInfo.Accuracy.FSPercent;
            var result = fullRange * tar * 0.01;
            if (pressureInfo.TransmitterType.UUTTypeID == 10030020)
            {
                if (SelectedHARTProcessItem == HART.PV)
                {

                    result = Math.Round(Math.Abs(pressureInfo.Range.Up.P - pressureInfo.Range.Down.P) * tar * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.AO || SelectedHARTProcessItem == HART.LOOP)
                {
                    result = Math.Round(16 * tar * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.Percent)
                {
                    result = tar;
                }
            }
            return Math.Round(result, 8);
        }

        /// <summary>
        /// Always uses the pressure span, whatever the output type. Example: range −100 to 100 →
        /// span 200; FSPercent 0.5 → 200 × 0.5 × 0.01 = 1.
        /// </summary>
        private double GetPressureTolerance()
        {
            var pressureInfo = this.UUTInfo as PressureTransmitterInfo;
            double fullRange;
            fullRange = Math.Abs(pressureInfo.Range.Up.P - pressureInfo.Range.Down.P);
            var tar = pressureInfo.Accuracy.FSPercent;
            var result = fullRange * tar * 0.01;

            return Math.Round(result, 8);
        }

        /// <summary>
        /// Same rules as GetSingleSetPointTolerance, except that the default case always uses the
        /// pressure span. CalculateSingleSetPoint uses it as the error scale for electric signal
        /// data.
        /// </summary>
        private double GetElectricSingleSetPointTolerance_TAR()
        {
            var pressureInfo = this.UUTInfo as PressureTransmitterInfo;
            double fullRange;
            fullRange = Math.Abs(pressureInfo.Range.Up.P - pressureInfo.Range.Down.P);

            var tar = pressureInfo.Accuracy.FSPercent;
            var result = fullRange * tar * 0.01;
            if (pressureInfo.TransmitterType.UUTTypeID == 10030020)
            {
                if (SelectedHARTProcessItem == HART.PV)
                {

                    result = Math.Round(Math.Abs(pressureInfo.Range.Up.P - pressureInfo.Range.Down.P) * tar * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.AO || SelectedHARTProcessItem == HART.LOOP)
                {
                    result = Math.Round(16 * tar * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.Percent)
                {
                    result = tar;
                }
            }

            return Math.Round(result, 8);
        }

        /// <summary>
        /// Returns every measured and derived value of the record to its empty state: null flags
        /// mean "not evaluated", NaN values, empty strings. The cast has no null check, so it
        /// expects a round-trip pressure record.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            var roundTemData = spData as RoundTripPressureTransmitterSetPointData;

            roundTemData.Passed = roundTemData.IsValidData = null;
            roundTemData.AscRefValue = roundTemData.DescRefValue = roundTemData.AscRefEMF = roundTemData.DescRefEMF = roundTemData.AscUUTValue = roundTemData.DescUUTValue = double.NaN;
            roundTemData.ToleranceOfHysteresisError = roundTemData.ToleranceOfReading = roundTemData.PressureToleranceOfHysteresisError = roundTemData.PressureToleranceOfReading = double.NaN;
            roundTemData.ReadingError = roundTemData.HysteresisError = roundTemData.PressureReadingError = double.NaN;
            roundTemData.ToleranceOfReadingString = roundTemData.ToleranceOfHysteresisErrorString = roundTemData.PressureToleranceOfReadingString = roundTemData.PressureToleranceOfHysteresisErrorString = string.Empty;
        }

        /// <summary>
        /// When reading error is NotCalibration, it returns true without touching the record's
        /// flags. Otherwise the ascending check always runs and stores IsAscValidData, and the
        /// descending reference and UUT values must be numbers only while hysteresis is tested.
        /// Example: a one-way profile with hysteresis off and NaN descending values is valid when
        /// its ascending values are present.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            var roundTemData = spData as RoundTripPressureTransmitterSetPointData;

            ValidSingleSetPoint_Asc(spData);

            var validData = new List<double>();

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                validData.Add(roundTemData.DescRefValue);
                validData.Add(roundTemData.DescUUTValue);
            }

            bool isDataValid = !PressureDataCalculator.ContainNaN(validData);
            roundTemData.IsValidData = roundTemData.IsAscValidData.HasValue && roundTemData.IsAscValidData.Value & isDataValid;
            return roundTemData.IsValidData.Value;
        }

        /// <summary>
        /// Ascending data is valid when the set point, the ascending reference and the ascending
        /// UUT value are all non-NaN; the outcome is stored on the record.
        /// </summary>
        public bool ValidSingleSetPoint_Asc(SetPointDataBase spData)
        {
            var roundTemData = spData as RoundTripPressureTransmitterSetPointData;

            var validData = new List<double>();

            validData.Add(roundTemData.CalibrationPoint.SetPoint);
            validData.Add(roundTemData.AscRefValue);
            validData.Add(roundTemData.AscUUTValue);

            roundTemData.IsAscValidData = !PressureDataCalculator.ContainNaN(validData);
            return roundTemData.IsAscValidData.Value;
        }

        /// <summary>
        /// When reading error is NotCalibration, it returns true without calculating. Reference
        /// values are rounded to ReferenceDecimalDigits and converted with PressureToEMF, and each
        /// difference is rounded to UUTDecimalDigits. Example: AscUUTValue 12.013 with
        /// PressureToEMF of the rounded reference equal to 12.000 gives AscReadingError 0.013; on a
        /// 16-unit output span, that is 0.08125 percent.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            var roundTemData = spData as RoundTripPressureTransmitterSetPointData;
            roundTemData.ToleranceOfReading = spData.GetTolerance();
            // These strings use double.ToString, unlike the decimal-based formatting of the
            // summary tolerance strings.
            roundTemData.ToleranceOfReadingString = "±" + roundTemData.ToleranceOfReading.ToString();
            roundTemData.PressureToleranceOfReading = GetPressureTolerance();
            roundTemData.PressureToleranceOfReadingString = "±" + roundTemData.PressureToleranceOfReading.ToString();

            var pressureInfo = this.UUTInfo as PressureTransmitterInfo;
            double fullRange;
            if (pressureInfo.IsElectricSignalData)
                fullRange = pressureInfo.OutputSignal.URV - pressureInfo.OutputSignal.LRV;
            else
                fullRange = Math.Abs(pressureInfo.Range.Up.P - pressureInfo.Range.Down.P);

            // 对应绝对值的迟滞
            roundTemData.ToleranceOfHysteresisError = Math.Abs(roundTemData.ToleranceOfReading);
            roundTemData.PressureToleranceOfHysteresisError = Math.Abs(roundTemData.PressureToleranceOfReading);

            roundTemData.ToleranceOfHysteresisErrorString = roundTemData.ToleranceOfHysteresisError.ToString();
            roundTemData.PressureToleranceOfHysteresisErrorString = roundTemData.PressureToleranceOfHysteresisError.ToString();


            roundTemData.NominalValue = pressureInfo.PressureToEMF(roundTemData.CalibrationPoint.SetPoint);

            var isAllPass = new List<bool>();
            roundTemData.AscReadingError = DecimalDigitsRound.RoundDouble(roundTemData.AscUUTValue - pressureInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTemData.AscRefValue, ReferenceDecimalDigits)), UUTDecimalDigits);
            roundTemData.AscReadingErrorPercent = roundTemData.AscReadingError / Math.Abs(fullRange) * 100;
            roundTemData.DescReadingError = DecimalDigitsRound.RoundDouble(roundTemData.DescUUTValue - pressureInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTemData.DescRefValue, ReferenceDecimalDigits)), UUTDecimalDigits);
            roundTemData.DescReadingErrorPercent = roundTemData.DescReadingError / Math.Abs(fullRange) * 100;


            // The point's reading error is whichever of the ascending and descending errors
            // GetAbsMaxValue selects. Its percentage uses the same full range as the stroke
            // percentages.
            roundTemData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { roundTemData.AscReadingError, roundTemData.DescReadingError });
            roundTemData.ReadingErrorPercent = roundTemData.ReadingError / Math.Abs(fullRange) * 100;

            double asError;
            double sdError;

            // Pressure-domain errors compare the UUT's pressure readings directly with the
            // unrounded reference values and round to UUTDecimalDigits2; they are computed only
            // for electric signal data.
            if (pressureInfo.IsElectricSignalData)
            {
                asError = DecimalDigitsRound.RoundDouble(roundTemData.AscUUTPressureValue - roundTemData.AscRefValue, UUTDecimalDigits2);
                sdError = DecimalDigitsRound.RoundDouble(roundTemData.DescUUTPressureValue - roundTemData.DescRefValue, UUTDecimalDigits2);
                roundTemData.PressureReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { asError, sdError });
            }
            isAllPass.Add(Math.Abs(roundTemData.ReadingError) <= roundTemData.ToleranceOfReading);



            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis is the absolute difference between the two strokes' UUT values after
                // removing the difference of their converted references. Example: UUT 12.013 and
                // 12.005, converted references 12.000 and 11.998 → |0.008 − 0.002| = 0.006.
                roundTemData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(roundTemData.AscUUTValue - roundTemData.DescUUTValue - (pressureInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTemData.AscRefValue, ReferenceDecimalDigits)) - pressureInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTemData.DescRefValue, ReferenceDecimalDigits)))), UUTDecimalDigits);
                roundTemData.HysteresisErrorPercent = roundTemData.HysteresisError / Math.Abs(
                    fullRange) * 100;
                if (pressureInfo.IsElectricSignalData)
                {
                    roundTemData.PressureHysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(roundTemData.AscUUTPressureValue - roundTemData.DescUUTPressureValue - (DecimalDigitsRound.RoundDouble(roundTemData.AscRefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(roundTemData.DescRefValue, ReferenceDecimalDigits))), UUTDecimalDigits2);
                }
                isAllPass.Add(roundTemData.HysteresisError <= roundTemData.ToleranceOfHysteresisError);
            }

            // The reference accuracy is scaled by the record's reading tolerance, or by the
            // pressure-based tolerance for electric signal data. The ascending reference value and
            // the range unit are passed along with it.
            var errorScale = roundTemData.ToleranceOfReading;
            if (pressureInfo.IsElectricSignalData)
            {
                errorScale = GetElectricSingleSetPointTolerance_TAR();
            }

            CalcReferenceAccuracy(spData, pressureInfo.Range.Unit, roundTemData.AscRefValue, errorScale);

            // Calculate the all setpoints final result
            CalculateAllSetpointsError();

            // Working with NaN Result (valid = null)
            if (!ValidSingleSetPoint(spData))
            {
                if(ValidSingleSetPoint_Asc(spData))
                {
                    CalculateSingleSetPointAscData(spData);
                }
                return false;
            }

            // The record passes only when each comparison added to isAllPass held;
            // CalibrationState gets the matching localized text.
            roundTemData.Passed = isAllPass.All(b => b);
            roundTemData.CalibrationState = roundTemData.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
            return roundTemData.Passed.Value;
        }

        /// <summary>
        /// Recalculates only the ascending reading error and its percentage, using the same
        /// rounding and full-range rules as CalculateSingleSetPoint; it does nothing when the
        /// ascending data is incomplete.
        /// </summary>
        public void CalculateSingleSetPointAscData(SetPointDataBase spData)
        {
            if (!ValidSingleSetPoint_Asc(spData))
                return;

            var roundTemData = spData as RoundTripPressureTransmitterSetPointData;

            var pressureInfo = this.UUTInfo as PressureTransmitterInfo;
            if (pressureInfo != null && roundTemData != null)
            {
                double fullRange;
                if (pressureInfo.IsElectricSignalData)
                    fullRange = pressureInfo.OutputSignal.URV - pressureInfo.OutputSignal.LRV;
                else
                    fullRange = Math.Abs(pressureInfo.Range.Up.P - pressureInfo.Range.Down.P);

                roundTemData.NominalValue = pressureInfo.PressureToEMF(roundTemData.CalibrationPoint.SetPoint);

                roundTemData.AscReadingError = DecimalDigitsRound.RoundDouble(roundTemData.AscUUTValue - pressureInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTemData.AscRefValue, ReferenceDecimalDigits)), UUTDecimalDigits);
                roundTemData.AscReadingErrorPercent = roundTemData.AscReadingError / Math.Abs(fullRange) * 100;
            }
        }

        /// <summary>
        /// SetIsCalibrationDataPass runs on every assignment, even when the value does not change.
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set
            {
                SetPropertyValue<bool>(ref _IsReadingErrorPass, value, () => IsReadingErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue<bool>(ref _IsHysteresisErrorPass, value, () => IsHysteresisErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        /// <summary>
        /// Combined flag: true only when both the reading and hysteresis flags are true, as decided
        /// in SetIsCalibrationDataPass.
        /// </summary>
        public bool IsCalibrationDataPass// 限值状态
        {
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue<bool>(ref _isCalibrationDataPass, value, () => IsCalibrationDataPass); }
        }

        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue<CalibrationRecordTestItemStatus>(ref _isCalibrationDataPassStatus, value, () => IsCalibrationDataPassStatus, true); }
        }

        /// <summary>
        /// Updates the combined flag and status only when IsValidData is true; otherwise both keep
        /// their previous values. IsValidData also reattaches TestData on the records it checks.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            if (IsValidData())
            {
                IsCalibrationDataPass = IsHysteresisErrorPass && IsReadingErrorPass;
                if (IsCalibrationDataPass)
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }
        
        #region Helper Methods

        /// <summary>
        /// First adds one ascending point per profile point, using cycles whose ascending data is
        /// valid. Then, for symmetric and round-trip profiles, it walks the points backwards using
        /// fully valid records. Example: round trip over 0, 50, 100 gives the order 0, 50, 100 (up)
        /// then 100, 50, 0. In a symmetric profile, negative set points go on the down stroke
        /// during the first pass.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(ISO17025_PressureTransmitter_TestData testData)
        {
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.PressureData != null)
            {
                for (int i = 1; i <= testData.Profile.Points.Count; i++)
                {
                    var ascList = testData.PressureData.Where(t => t.SequenceNumber == i && true.Equals(t.IsAscValidData)).ToList();
                    if (ascList != null && ascList.Count > 0)
                    {
                        var item = new ChartPoint();
                        item.SetPoint = ascList[0].CalibrationPoint.SetPoint;
                        // The error shown is GetAbsMaxValue over the cycles' ascending errors; the
                        // tolerance comes from the first matching record.
                        item.Error = PressureDataCalculator.GetAbsMaxValue(ascList.Select(pData => pData.AscReadingError).ToList());
                        item.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(ascList.Select(pData => pData.AscReadingErrorPercent).ToList());
                        item.Tolerance = ascList[0].ToleranceOfReading;
                        item.DecimalDigits = testData.UUTDecimalDigits;
                        item.Stroke = testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && item.SetPoint < 0 ? Stroke.Down : Stroke.Up;
                        chartPointList.Add(item);
                    }
                }

                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                {
                    // The backward pass counts down from the number of final results, which
                    // matches the point count when the results were built by InitilizeProfile.
                    for (int i = testData.PressureDataFinalResult.Count; i > 0; i--)
                    {
                        var sdList = testData.PressureData.Where(t => t.SequenceNumber == i && true.Equals(t.IsValidData)).ToList();
                        if (sdList != null && sdList.Count > 0)
                        {
                            var item = new ChartPoint();
                            item.SetPoint = sdList[0].CalibrationPoint.SetPoint;
                            item.Error = PressureDataCalculator.GetAbsMaxValue(sdList.Select(pData => pData.DescReadingError).ToList());
                            item.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(sdList.Select(pData => pData.DescReadingErrorPercent).ToList());
                            item.Tolerance = sdList[0].ToleranceOfReading;
                            item.DecimalDigits = testData.UUTDecimalDigits;
                            item.Stroke = item.SetPoint >= 0 ? Stroke.Down : Stroke.Up;
                            chartPointList.Add(item);
                        }
                    }
                }
            }

            return chartPointList;
        }

        /// <summary>
        /// Selects records by exact double equality of the set point. Each record contributes an
        /// ascending and a descending value, taken from UUT readings or reference values according
        /// to the data source; other sources add nothing. The declared count n is the cycle count,
        /// doubled for symmetric profiles. Example: 3 cycles → n = 3 (6 for symmetric), while 6
        /// values are added.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var groupDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            var pListData = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (pListData == null)
            {
                setpoint = PressureData.FirstOrDefault().SetPoint;
                pListData = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            }

            var n = Profile.Cycles;
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                n *= 2;
            }
            var groupData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, n, UUTDecimalDigits);
            groupData.Datas = new ObservableCollection<SetPointDataValue>();

            TypeAComponentDataSource uutAxis = TypeAComponentDataSource.Parse(dataSourceTypeID);
            foreach (var data in pListData)
            {
                if (uutAxis == TypeAComponentDataSource.FromData)
                {
                    groupData.Datas.Add(new SetPointDataValue { DecimalDigits = UUTDecimalDigits, Value = data.AscUUTValue });
                    groupData.Datas.Add(new SetPointDataValue { DecimalDigits = UUTDecimalDigits, Value = data.DescUUTValue });
                }
                else if (uutAxis == TypeAComponentDataSource.FromRefData)
                {
                    groupData.Datas.Add(new SetPointDataValue { DecimalDigits = ReferenceDecimalDigits, Value = data.AscRefValue });
                    groupData.Datas.Add(new SetPointDataValue { DecimalDigits = ReferenceDecimalDigits, Value = data.DescRefValue });
                }
            }
            groupDatas.Add(groupData);
            return groupDatas;
        }


        /// <summary>
        /// Both arguments are ignored; the model ID of the first final result is returned, or null
        /// when there is none.
        /// </summary>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            return PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }
        /// <summary>
        /// Nothing happens when the UUT range string does not parse. Each final result takes the
        /// evaluation set point with an equal SetPoint value. A pressure unit is converted into the
        /// range's unit; any other unit is kept as given. The UUT's uncertainty strings come from
        /// the result with the largest Uncertainty.Value.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange range;
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out range))
                return;
            var sfDatas = this.PressureDataFinalResult;
            if (uRecord != null)
            {
                foreach (var item in sfDatas)
                {
                    var setPointResult = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (setPointResult != null)
                    {
                        if (PressureUnit.Parse(setPointResult.UncertaintyUnit) != Unit.Empty)
                        {
                            var p = new Pressure(setPointResult.ExpandedUncertainty, setPointResult.UncertaintyUnit);
                            item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(p, range.Unit), setPointResult.InclusionFactor, "");
                        }
                        else
                        {
                            var temp = new PhysicalQuantity(setPointResult.ExpandedUncertainty, setPointResult.UncertaintyUnit);
                            item.Uncertainty = new SetPointUncertainty(temp, setPointResult.InclusionFactor, "");
                        }
                        item.UncertaintyModelID = setPointResult.EvaluationModel.ID;
                    }
                }

                var maxResult = from p in sfDatas where p.Uncertainty != null select p.Uncertainty;
                var maxUncertainty = maxResult?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                if (maxUncertainty != null)
                {
                    UUTInfo.Uncertainty = maxUncertainty.UncertaintyString;
                    UUTInfo.EUncertainty = maxUncertainty.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// Exposes the final results, one per profile point, as the points that receive
        /// uncertainty.
        /// </summary>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return this.PressureDataFinalResult?.Select(t => t as SetPointDataBase)?.ToList();
        }
        /// <summary>
        /// Keys that are not SetPointFinalResult are skipped. Afterwards the largest uncertainty
        /// among all final results, not only the updated ones, is copied to the UUT info.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var set in udics.Keys)
                {
                    var temp = set as SetPointFinalResult;
                    if (temp != null)
                    {
                        temp.Uncertainty = udics[set];
                    }

                }
                var maxResult = from p in this.PressureDataFinalResult where p.Uncertainty != null select p.Uncertainty;
                var maxUncertainty = maxResult?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                if (maxUncertainty != null)
                {
                    UUTInfo.Uncertainty = maxUncertainty.UncertaintyString;
                    UUTInfo.EUncertainty = maxUncertainty.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// Historical error data is taken from the per-point final results.
        /// </summary>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            return GetHistoricalErrorDataInternal(record, PressureDataFinalResult);
        }

        /// <summary>
        /// Extends the base list with the reading and hysteresis item types for those items that
        /// IsCalibration accepts.
        /// </summary>
        protected override List<TestItemType> GetTestItemType()
        {
            List<TestItemType> list = base.GetTestItemType();

            if (IsCalibration(TestItemOfReadingError))
                list.Add(TestItemType.ReadingError);
            if (IsCalibration(TestItemOfHysteresisError))
                list.Add(TestItemType.HysteresisError);

            return list;
        }
        #endregion

      
    }
}
