/*
 * Holds the combined result of one temperature indicator set point across its test cycles. The
 * constructor creates one round-trip child per visible test group, and calculation, clearing,
 * validation, mapping, device handling and uncertainty assignment are mostly forwarded to those
 * children. Calculate runs each child's own calculation. CalculateIndicatorResult is a separate
 * step: it condenses the children into this point's reading-error, hysteresis and difference
 * values, each with a tolerance and a nullable pass flag, and then combines the flags into Passed.
 * Numeric result setters also refresh a rounded display string, and NaN or null marks a value not
 * yet computed. Subclasses supply the child type and fill hooks such as CalculateAverage,
 * CalculateDataDifference and GetToleranceOfDifference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 提供接著功能
    /// 增加RoundTrip的物件
    /// </summary>
    [Serializable]
    public abstract class TemperatureDUTSetPointDataFinalResultBase : TemperatureSetPointDataBase
    {
        #region override

        /// <summary>
        /// Reports the Indicator item type for every DUT final-result set point, so base-class
        /// logic that branches on the item type treats these points as indicator calibrations.
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get
            {
                return TemperatureCalibrationItemType.Indicator;
            }
        }

        /// <summary>
        /// Names the concrete type of the per-cycle round-trip object. Returning null, as the base
        /// does, leaves the cycle collection empty. It is read inside this base constructor, before
        /// a subclass constructor body runs, so an override must not depend on fields that body
        /// sets.
        /// </summary>
        public virtual Type SetPointDataFinalResultReflectionType
        {
            get
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Taken from the calibration point when it is a GeneralTemperatureTaskCalPointInfo; any
        /// other point type counts as not excluding the down trip. CalculateHysteresisError returns
        /// early when this is true.
        /// </summary>
        public bool IsExcludeDownTripPoint
        {
            get
            {
                GeneralTemperatureTaskCalPointInfo point = CalibrationPoint as GeneralTemperatureTaskCalPointInfo;
                if (point != null) return point.IsExcludeDownTripPoint;
                else return false;
            }
        }

        #region Bindable properties

        /// <summary>
        /// Holds one entry per test group that produced a cycle, filled by the constructor. It
        /// stays null when the constructor received a null point or null test data, which is why
        /// most members below check for null first.
        /// </summary>
        ObservableCollection<TemperatureDUTRoundTripSetPointDataBase> _RoundTripSetPointData;
        public ObservableCollection<TemperatureDUTRoundTripSetPointDataBase> RoundTripSetPointData
        {
            get
            {
                return _RoundTripSetPointData;
            }
            set
            {
                SetPropertyValue(ref _RoundTripSetPointData, value, () => this.RoundTripSetPointData);
            }
        }

        double _Average; //平均
        public double Average
        {
            get { return _Average; }
            // Updates AverageString before storing the value: NaN gives an empty string, and any
            // other value is rounded to TestData.UUTDecimalDigits. Difference, HysteresisError,
            // Repeatability, CertificateValue and UncertaintyTestError follow the same pattern.
            set
            {
                if (double.IsNaN(value)) AverageString = "";
                else AverageString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _Average, value, () => this.Average);
            }
        }
        private string _AverageString;
        public string AverageString
        {
            get { return _AverageString; }
            set { SetPropertyValue(ref _AverageString, value, () => this.AverageString); }
        }

        double _RealTemperature; //標準溫度值,CPU用來輔助參考,正式校正時不需要計算/紀錄
        public double RealTemperature
        {
            get { return _RealTemperature; }
            set { SetPropertyValue(ref _RealTemperature, value, () => this.RealTemperature); }
        }

        double _UUTAverage; //顯示的平均溫度
        public double UUTAverage
        {
            get { return _UUTAverage; }
            set { SetPropertyValue(ref _UUTAverage, value, () => this.UUTAverage); }
        }

        bool? _IsDifferencePassed; //通過差異性測試
        public bool? IsDifferencePassed
        {
            get { return _IsDifferencePassed; }
            set { SetPropertyValue(ref _IsDifferencePassed, value, () => this.IsDifferencePassed); }
        }

        double _Difference; //差異性測試
        public double Difference
        {
            get { return _Difference; }
            set 
            {
                if (double.IsNaN(value)) DifferenceString = "";
                else DifferenceString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _Difference, value, () => this.Difference);
            }
        }
        private string _DifferenceString;
        public string DifferenceString
        {
            get { return _DifferenceString; }
            set { SetPropertyValue(ref _DifferenceString, value, () => this.DifferenceString); }
        }

        ToleranceValue _ToleranceOfDifference = new ToleranceValue(); //差異公差
        public ToleranceValue ToleranceOfDifference
        {
            get { return _ToleranceOfDifference; }
            set { SetPropertyValue(ref _ToleranceOfDifference, value, () => this.ToleranceOfDifference); }
        }

        /// <summary>
        /// The difference unit is the set-point unit of the temperature test data. The
        /// repeatability and uncertainty-test units come from the profile tolerance instead.
        /// </summary>
        public virtual string MaxDifferenceUnitStr
        {
            get
            {
                return (TestData as TemperatureTestData).SetPointUnitString;
            }
        }

        bool? _IsReadingErrorPassed; //ReadingError通過
        public bool? IsReadingErrorPassed
        {
            get { return _IsReadingErrorPassed; }
            set { SetPropertyValue(ref _IsReadingErrorPassed, value, () => this.IsReadingErrorPassed); }
        }

        /// <summary>
        /// Starts as NaN so that an uncalculated point can be told apart from a zero error.
        /// CalculateReadingError overwrites it with the signed value of the worst cycle.
        /// </summary>
        double _MaxReadingError = double.NaN; //最大誤差
        public virtual double MaxReadingError
        {
            get { return _MaxReadingError; }
            // Also derives the correction string as the negated error, and both strings are
            // rounded to UUTDecimalDigits_T. For example, 0.25 gives a reading-error string for
            // 0.25 and a correction string for -0.25. There is no NaN branch here, so NaN goes
            // straight to the rounding helper.
            set
            {
                MaxReadingErrorStr = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                MaxCorrectionValueStr = DecimalDigitsRound.Round(-value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _MaxReadingError, value, () => this.MaxReadingError);
            }
        }

        /// <summary>
        /// 上升最大誤差值
        /// </summary>
        public double MaxAscReadingError
        {
            get
            {
                // Returns NaN when there are no cycles at all.
                if (RoundTripSetPointData == null || RoundTripSetPointData.Count == 0) return double.NaN;
                // Collects each cycle's ascending maximum and drops cycles whose value is NaN.
                List<double> maxAscReadingErrorValues = RoundTripSetPointData.Where(rtspData => !double.IsNaN(rtspData.MaxAscReadingError)).Select(t => t.MaxAscReadingError).ToList();
                // Returns the value with the largest magnitude, keeping its sign: {0.1, NaN, -0.4}
                // gives -0.4. OrderByDescending is stable, so when magnitudes are equal, as with
                // 0.4 and -0.4, the earlier cycle wins. The result is NaN when every cycle is NaN.
                if (maxAscReadingErrorValues == null || maxAscReadingErrorValues.Count == 0) return double.NaN;
                else return maxAscReadingErrorValues.OrderByDescending(t => Math.Abs(t)).FirstOrDefault();
            }
        }

        /// <summary>
        /// 下降最大誤差值
        /// </summary>
        public double MaxDesReadingError
        {
            get
            {
                // Uses the same largest-magnitude selection as MaxAscReadingError, applied to the
                // descending legs.
                if (RoundTripSetPointData == null || RoundTripSetPointData.Count == 0) return double.NaN;
                List<double> maxDesReadingErrorValues = RoundTripSetPointData.Where(rtspData => !double.IsNaN(rtspData.MaxDesReadingError)).Select(t => t.MaxDesReadingError).ToList();
                if (maxDesReadingErrorValues == null || maxDesReadingErrorValues.Count == 0) return double.NaN;
                else return maxDesReadingErrorValues.OrderByDescending(t => Math.Abs(t)).FirstOrDefault();
            }
        }
        
        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, () => this.MaxReadingErrorStr); }
        }

        private string _MaxCorrectionValueStr;
        public string MaxCorrectionValueStr
        {
            get { return _MaxCorrectionValueStr; }
            set { SetPropertyValue(ref _MaxCorrectionValueStr, value, () => this.MaxCorrectionValueStr); }
        }

        ToleranceValue _ToleranceOfMaxReadingError = new ToleranceValue(); //最大誤差公差
        public ToleranceValue ToleranceOfMaxReadingError
        {
            get { return _ToleranceOfMaxReadingError; }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingError, value, () => this.ToleranceOfMaxReadingError); }
        }

        public virtual string MaxReadingErrorUnitStr
        {
            get
            {
                return (TestData as TemperatureTestData).SetPointUnitString;
            }
        }

        bool? _IsHysteresisErrorPassed; //遲滯誤差通過
        public bool? IsHysteresisErrorPassed
        {
            get { return _IsHysteresisErrorPassed; }
            set { SetPropertyValue(ref _IsHysteresisErrorPassed, value, () => this.IsHysteresisErrorPassed); }
        }

        /// <summary>
        /// Starts as NaN and stays NaN when CalculateHysteresisError skips the calculation for
        /// one-way data or an excluded down trip.
        /// </summary>
        double _HysteresisError = double.NaN; //遲滯誤差
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    HysteresisErrorStr = "";
                }
                else
                {
                    HysteresisErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }
                SetPropertyValue(ref _HysteresisError, value, () => this.HysteresisError);
            }
        }

        private string _HysteresisErrorStr; //遲滯誤差
        public string HysteresisErrorStr
        {
            get { return _HysteresisErrorStr; }
            set { SetPropertyValue(ref _HysteresisErrorStr, value, () => this.HysteresisErrorStr); }
        }

        ToleranceValue _ToleranceOfHysteresisError = new ToleranceValue(); //遲滯誤差公差
        public ToleranceValue ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value, () => this.ToleranceOfHysteresisError); }
        }

        public virtual string MaxHysteresisErrorUnitStr
        {
            get
            {
                return (TestData as TemperatureTestData).SetPointUnitString;
            }
        }

        bool? _IsRepeatabilityPassed; //重複性通過
        public bool? IsRepeatabilityPassed
        {
            get { return _IsRepeatabilityPassed; }
            set { SetPropertyValue(ref _IsRepeatabilityPassed, value, () => this.IsRepeatabilityPassed); }
        }

        double _Repeatability; //重複性
        public double Repeatability
        {
            get { return _Repeatability; }
            set 
            {
                if (double.IsNaN(value)) RepeatabilityString = "";
                else RepeatabilityString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _Repeatability, value, () => this.Repeatability);
            }
        }
        private string _RepeatabilityString;
        public string RepeatabilityString
        {
            get { return _RepeatabilityString; }
            set { SetPropertyValue(ref _RepeatabilityString, value, () => this.RepeatabilityString); }
        }

        ToleranceValue _ToleranceOfRepeatability = new ToleranceValue(); //重複性公差
        public ToleranceValue ToleranceOfRepeatability
        {
            get { return _ToleranceOfRepeatability; }
            set { SetPropertyValue(ref _ToleranceOfRepeatability, value, () => this.ToleranceOfRepeatability); }
        }

        public string MaxRepeatabilityUnitStr
        {
            get
            {
                // Takes the unit from the TemperatureTolerance of the indicator calibration item
                // profile. Returns an empty string when the profile is another type or the
                // tolerance is null or empty.
                TemperatureIndicatorCalibrationItem item = (CalibrationItemProfile as TemperatureIndicatorCalibrationItem);
                if (item != null && item.TemperatureTolerance != null && !item.TemperatureTolerance.IsEmpty()) return item.TemperatureTolerance.Unit.Display;
                else return string.Empty;
            }
        }

        bool? _IsUncertaintyTestPassed; //不確定度測試
        public bool? IsUncertaintyTestPassed
        {
            get { return _IsUncertaintyTestPassed; }
            set { SetPropertyValue(ref _IsUncertaintyTestPassed, value, () => this.IsUncertaintyTestPassed); }
        }

        double _CertificateValue;
        public double CertificateValue
        {
            get { return _CertificateValue; }
            set 
            {
                if (double.IsNaN(value)) CertificateValueString = "";
                else CertificateValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _CertificateValue, value, () => this.CertificateValue);
            }
        }
        private string _CertificateValueString;
        public string CertificateValueString
        {
            get { return _CertificateValueString; }
            set { SetPropertyValue(ref _CertificateValueString, value, () => this.CertificateValueString); }
        }

        double _UncertaintyTestError;
        public double UncertaintyTestError
        {
            get { return _UncertaintyTestError; }
            set 
            {
                if (double.IsNaN(value)) UncertaintyTestErrorString = "";
                else UncertaintyTestErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _UncertaintyTestError, value, () => this.UncertaintyTestError); 
            }
        }
        private string _UncertaintyTestErrorString;
        public string UncertaintyTestErrorString
        {
            get { return _UncertaintyTestErrorString; }
            set { SetPropertyValue(ref _UncertaintyTestErrorString, value, () => this.UncertaintyTestErrorString); }
        }

        ToleranceValue _ToleranceOfUncertaintyTest = new ToleranceValue(); //不確定度公差
        public ToleranceValue ToleranceOfUncertaintyTest
        {
            get { return _ToleranceOfUncertaintyTest; }
            set { SetPropertyValue(ref _ToleranceOfUncertaintyTest, value, () => this.ToleranceOfUncertaintyTest); }
        }

        public virtual string MaxUncertaintyTestUnitStr
        {
            get
            {
                // Follows the same rule as MaxRepeatabilityUnitStr, using the profile tolerance
                // unit or an empty string.
                TemperatureIndicatorCalibrationItem item = (CalibrationItemProfile as TemperatureIndicatorCalibrationItem);
                if (item != null && item.TemperatureTolerance != null && !item.TemperatureTolerance.IsEmpty()) return item.TemperatureTolerance.Unit.Display;
                else return string.Empty;
            }
        }

        SetPointUncertainty _Uncertainty;
        public SetPointUncertainty Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value, () => this.Uncertainty); }
        }

        string _UncertaintyString;
        public string UncertaintyString
        {
            get
            {
                // Computed lazily: when the stored string is null or empty, CalculateUncertainty
                // is run to fill it. If Uncertainty is null or empty, nothing is written, so every
                // read tries again and returns the same empty value.
                if (string.IsNullOrEmpty(this._UncertaintyString)) this.CalculateUncertainty();
                return this._UncertaintyString;
            }
            set { SetPropertyValue(ref this._UncertaintyString, value, () => this.UncertaintyString); }
        }
        
        string _UncertaintyModelID;
        public string UncertaintyModelID
        {
            get { return _UncertaintyModelID; }
            set { SetPropertyValue(ref _UncertaintyModelID, value, () => this.UncertaintyModelID); }
        }

        #endregion

        #region 建構式
        /// <summary>
        /// Builds one round-trip child per usable test group of the point. With a null point or
        /// null test data it returns at once, leaving CalibrationPoint, TestData and the collection
        /// unset.
        /// </summary>
        public TemperatureDUTSetPointDataFinalResultBase(GeneralTemperatureTaskCalPointInfo point, Calibration.TestData.TestDataBase testData)
        {
            if (point == null || testData == null) return;
            CalibrationPoint = point;
            TestData = testData;
            RoundTripSetPointData = new ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();
            // No cycles are created unless a subclass supplies a reflection type; the collection
            // is then empty rather than null.
            if (SetPointDataFinalResultReflectionType != null)
            {
                foreach (TestGroupProgress testGroup in point.TestGroupProgress)
                {
                    TemperatureCalibrationProfile profile = TestData.Profile as TemperatureCalibrationProfile;
                    List<SetPointDataTripType> tripTypes = new List<SetPointDataTripType>();
                    // One-way profiles always get only the ascending leg, whatever the group's
                    // visibility flags say. Round-trip profiles get only the legs whose flags are
                    // set.
                    if (profile.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay)
                    {
                        tripTypes.Add(SetPointDataTripType.Asc);
                    }
                    else 
                    {
                        // A group with neither leg visible produces no child, so the collection
                        // can hold fewer entries than the point has test groups.
                        if (!testGroup.IsVisibleAsc && !testGroup.IsVisibleDesc)
                        {
                            continue;
                        }
                        if (testGroup.IsVisibleAsc) tripTypes.Add(SetPointDataTripType.Asc);
                        if (testGroup.IsVisibleDesc) tripTypes.Add(SetPointDataTripType.Desc);
                    }

                    // The child type's constructor must accept the point, the test data and the
                    // trip-type list, in that order, because these are the arguments passed
                    // through Activator.
                    TemperatureDUTRoundTripSetPointDataBase dut = Activator.CreateInstance(SetPointDataFinalResultReflectionType, new object[] { point, testData, tripTypes }) as TemperatureDUTRoundTripSetPointDataBase;
                    // GroupNo is 1-based and CycleIndex is 0-based, so group 1 becomes cycle 0.
                    dut.CycleIndex = testGroup.GroupNo - 1;
                    RoundTripSetPointData.Add(dut);
                }
            }
        }
        #endregion

        #region 計算
        /// <summary>
        /// Returns false when there is no collection or when any cycle's calculation fails.
        /// CalculateAverage runs only after every cycle has succeeded.
        /// </summary>
        public override bool Calculate()
        {
            if (RoundTripSetPointData == null) return false;
            if (!CalculateAllSetPointData()) return false;
            CalculateAverage();
            return true;
        }

        /*
         * 摘要: 把往返溫度設定點類別底下所包含的點逐一透過Calculate進行資料計算以及資料比對。
         * 參數: 無
         * 傳回: 無 
         */
        private bool CalculateAllSetPointData()
        {
            if (RoundTripSetPointData == null) return false;

            bool allResult = true;
            foreach (TemperatureDUTRoundTripSetPointDataBase roundTripSetPointDataBase in RoundTripSetPointData)
            {
                // The non-short-circuit &= keeps calling Calculate on the remaining cycles after
                // one returns false. Every cycle is therefore computed, and the result is false if
                // any of them failed.
                allResult &= roundTripSetPointDataBase.Calculate();
            }

            return allResult;
        }

        /// <summary>
        /// An empty hook in the base class; subclasses compute Average here.
        /// </summary>
        protected virtual void CalculateAverage()
        {
        }
        #endregion

        #region CalculateIndicatorResult

        /// <summary>
        /// Order matters. The reading-error, hysteresis and difference steps each set a pass flag,
        /// and AfterCalculateIndicatorResult combines those flags last, so it must stay at the end.
        /// CalculateUncertainty refreshes UncertaintyString along the way.
        /// </summary>
        public void CalculateIndicatorResult()
        {
            CalculateReadingError();
            CalculateHysteresisError();
            CalculateDataDifference();
            CalculateUncertainty();
            CalculateStandardError();
            AfterCalculateIndicatorResult();
        }
        #region CalculateReadingError

        protected virtual void CalculateReadingError()
        {
            // Picks the cycle whose MaxReadingError has the largest magnitude and keeps the sign,
            // so cycles with -0.3 and 0.2 yield -0.3 together with that cycle's tolerance. Double
            // comparison ranks NaN below every number, so NaN cycles sort last. An empty
            // collection copies nothing.
            TemperatureDUTRoundTripSetPointDataBase rtspData =
                RoundTripSetPointData.OrderByDescending(t => Math.Abs(t.MaxReadingError)).FirstOrDefault();
            if (rtspData != null)
            {
                MaxReadingError = rtspData.MaxReadingError;
                ToleranceOfMaxReadingError = rtspData.ToleranceOfMaxReadingError;
            }
            // A cycle whose reading error flag is null counts as failed. An empty collection
            // is undetermined and fails as well.
            IsReadingErrorPassed = RoundTripSetPointData.Any() && RoundTripSetPointData.All(t => t.IsReadingErrorPassed.HasValue && t.IsReadingErrorPassed.Value);
        }

        #endregion

        #region CalculateHysteresisError

        protected virtual void CalculateHysteresisError()
        {
            TemperatureTestData testData = TestData as TemperatureTestData;
            // Skipped for one-way test data or when the point excludes the down trip. The
            // hysteresis fields then keep their current values, which are NaN and null after
            // ClearResult.
            if (testData == null || testData.IsRoundTrip == false || IsExcludeDownTripPoint) return;

            // Uses the same signed largest-magnitude selection as the reading error, together with
            // that cycle's tolerance.
            TemperatureDUTRoundTripSetPointDataBase rtspData =
                RoundTripSetPointData.OrderByDescending(t => Math.Abs(t.HysteresisError)).FirstOrDefault();
            if (rtspData != null)
            {
                HysteresisError = rtspData.HysteresisError;
                ToleranceOfHysteresisError = rtspData.ToleranceOfHysteresisError;
            }

            // Cycles that exclude the down trip count as passing. Unlike the reading-error check,
            // an empty collection passes here, because All over no items is true.
            IsHysteresisErrorPassed = RoundTripSetPointData.All(t => t.IsExcludeDownTripPoint || (t.IsHysteresisErrorPassed.HasValue && t.IsHysteresisErrorPassed.Value));
        }
        #endregion

        #region CalculateDataDifference

        /// <summary>
        /// An empty hook in the base class. The generic CalculateDataDifference overload below lets
        /// an override pass a selector for the value to compare.
        /// </summary>
        protected virtual void CalculateDataDifference()
        {

        }

        #endregion

        #region CalculateUncertainty

        /// <summary>
        /// Does nothing when no uncertainty is set or the uncertainty is empty. It is also called
        /// from the UncertaintyString getter.
        /// </summary>
        public void CalculateUncertainty()
        {
            if (Uncertainty != null && !Uncertainty.Uncertainty.IsEmpty())
            {
                // When the unit is listed in UnitsArrayKCF and differs from the set-point unit,
                // the stored uncertainty is replaced by its span conversion into the set-point
                // unit. Later reads therefore see the converted value.
                if (Uncertainty.Uncertainty.UnitCollection.UnitsArrayKCF.Contains(Uncertainty.Uncertainty.Unit) && Uncertainty.Uncertainty.Unit != this.TemperatureSetPoint.Unit)
                {
                    Uncertainty.Uncertainty = Uncertainty.Uncertainty.ToOtherUnit_Span(this.TemperatureSetPoint.Unit);
                }

                // Units in UnitsArrayKCF are rounded to UUTDecimalDigits_T; any other unit uses
                // UUTDecimalDigits.
                if (Uncertainty.Uncertainty.UnitCollection.UnitsArrayKCF.Contains(Uncertainty.Uncertainty.Unit))
                {
                    UncertaintyString = DecimalDigitsRound.Round(
                        Uncertainty.Uncertainty.Value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                }
                else
                {
                    UncertaintyString = DecimalDigitsRound.Round(
                        Uncertainty.Uncertainty.Value, (TestData as TemperatureTestData).UUTDecimalDigits);
                }
            }
        }

        #endregion

        /// <summary>
        /// An empty hook in the base class.
        /// </summary>
        protected virtual void CalculateStandardError()
        {
        }

        /// <summary>
        /// Passed requires IsReadingErrorPassed to be true. Hysteresis and difference only fail the
        /// point when they are explicitly false, since null means the check was skipped. For
        /// example, reading true, hysteresis null and difference false gives false, while reading
        /// true with both others null gives true.
        /// </summary>
        protected virtual void AfterCalculateIndicatorResult()
        {
            this.Passed = this.IsReadingErrorPassed == true
                          && (this.IsHysteresisErrorPassed == null || this.IsHysteresisErrorPassed == true)
                          && (this.IsDifferencePassed == null || this.IsDifferencePassed == true);
        }

        #region 小工具

        /// <summary>
        /// Measures how much one selected value spreads across cycles. It takes max minus min over
        /// the ascending legs and, separately, over the descending legs, then stores the larger
        /// span as Difference, sets its tolerance and sets the pass flag.
        /// </summary>
        protected void CalculateDataDifference<SetPointDataType>(Func<SetPointDataType, double> func)
            where SetPointDataType : SetPointDataBase
        {
            if (this.RoundTripSetPointData == null) return;
            // Needs at least two cycles; with fewer, Difference and IsDifferencePassed are left
            // unchanged.
            if (this.RoundTripSetPointData.Count < 2) return;

            double stdValAsc = 0;
            double stdValDesc = 0;

            List<double> data;
            data = this.SelectASCData(func);
            // A direction with fewer than two values, or with NaN as its max or min, contributes a
            // span of 0.
            if (data.Count > 1)
            {
                double max = data.Max();
                double min = data.Min();
                if (!(double.IsNaN(max) || double.IsNaN(min))) stdValAsc = Math.Abs(max - min);
            }

            data = this.SelectDESCData(func);
            if (data.Count > 1)
            {
                double max = data.Max();
                double min = data.Min();
                if (!(double.IsNaN(max) || double.IsNaN(min))) stdValDesc = Math.Abs(max - min);
            }

            // For example, ascending values 20.1, 20.3 and 20.2 span 0.2, and descending values
            // 20.4 and 20.1 span 0.3, so Difference is 0.3, apart from floating-point rounding.
            this.Difference = Math.Max(stdValAsc, stdValDesc);
            // The tolerance limit comes from GetToleranceOfDifference, which is NaN in the base
            // class.
            this.ToleranceOfDifference.SetSingleToleranceValue(GetToleranceOfDifference(), TestData.UUTDecimalDigits);
            // A default UUT configuration passes regardless of the measured difference.
            this.IsDifferencePassed = (TestData as TemperatureTestData).IsDefaultUUTConfiguration || this.ToleranceOfDifference.IsPassed(this.Difference);
        }

        /// <summary>
        /// Overrides supply the allowed difference; the base returns NaN.
        /// </summary>
        protected virtual double GetToleranceOfDifference()
        {
            return double.NaN;
        }

        /// <summary>
        /// The base returns true without computing anything; overrides fill Repeatability and its
        /// flag.
        /// </summary>
        public virtual bool CalculateRepeatability()
        {
            return true;
        }

        /// <summary>
        /// The base returns true without computing anything; overrides fill the uncertainty-test
        /// values and their flag.
        /// </summary>
        public virtual bool CalculateUncertaintyTest()
        {
            return true;
        }

        /// <summary>
        /// Computes the sample standard deviation, dividing by n - 1. For {1, 2, 3} the mean is 2,
        /// the squared deviations sum to 2, the variance is 2 / 2 = 1 and the result is 1. A null
        /// list or fewer than two values returns 0, which avoids a division by zero.
        /// </summary>
        protected double CalculateStandardDeviation(List<double> values)
        {
            if (values == null || values.Count < 2) return 0;

            double avg = values.Average();
            double variance = 0;
            values.ForEach(x => variance += Math.Pow((x - avg), 2));

            return Math.Sqrt(variance / (values.Count - 1));
        }

        #endregion
        #endregion

        #region 設置顯示小數位數
        /// <summary>
        /// Only Call By Calibration to read page, prevent reading data to rounding decimal digital to calculate.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            // Only forwards to each cycle; this point's own result strings are not reformatted
            // here.
            if (this.RoundTripSetPointData != null)
            {
                foreach (var item in this.RoundTripSetPointData)
                {
                    item.SetDataDecimalDigits();
                }
            }
        }
        #endregion

        #region 清除測試資料

        /// <summary>
        /// Clears every cycle's test data first, then this point's own results.
        /// </summary>
        public override void ClearTestData()
        {
            if (this.RoundTripSetPointData != null)
            {
                foreach (var roundTripSetPointDataBase in this.RoundTripSetPointData)
                {
                    roundTripSetPointDataBase.ClearTestData();
                }
            }

            this.ClearResult();
        }

        /// <summary>
        /// Same shape as ClearTestData, but it forwards ClearResultData to the cycles.
        /// </summary>
        public override void ClearResultData()
        {
            if (this.RoundTripSetPointData != null)
            {
                foreach (var roundTripSetPointDataBase in this.RoundTripSetPointData)
                {
                    roundTripSetPointDataBase.ClearResultData();
                }
            }

            this.ClearResult();
        }

        protected virtual void ClearResult()
        {
            // The chained assignment runs right to left, so MaxReadingError, HysteresisError,
            // Difference and Average each receive NaN through their setters, which also update the
            // display strings. Repeatability, CertificateValue, UncertaintyTestError, their flags
            // and UncertaintyString are not reset here.
            this.Average = this.Difference = this.HysteresisError = this.MaxReadingError = double.NaN;

            this.ToleranceOfMaxReadingError.ClearValue();
            this.ToleranceOfHysteresisError.ClearValue();
            this.ToleranceOfDifference.ClearValue();
            // Null flags mean not evaluated. AfterCalculateIndicatorResult treats null as not
            // failing for hysteresis and difference, but as failing for the reading error.
            this.IsHysteresisErrorPassed = this.IsDifferencePassed = this.IsReadingErrorPassed = null;
        }
        #endregion

        #region ValidData
        /// <summary>
        /// A missing collection is invalid. An empty collection is valid, because All over no items
        /// is true.
        /// </summary>
        public override bool ValidData()
        {
            if (RoundTripSetPointData == null) return false;
            return RoundTripSetPointData.All(t => t.ValidData());
        }
        #endregion

        #region 資料轉換
        /// <summary>
        /// Forwards to each cycle; this point holds no data of its own to assign.
        /// </summary>
        public override void AssignmentData()
        {
            if (this.RoundTripSetPointData != null)
            {
                foreach (var roundTripSetPointDataBase in this.RoundTripSetPointData)
                {
                    roundTripSetPointDataBase.AssignmentData();
                }
            }
        }

        /// <summary>
        /// Runs the base mapping first, then has each cycle map the same test data.
        /// </summary>
        public override void DataMapping(Calibration.TestData.TestDataBase testData)
        {
            base.DataMapping(testData);
            if (this.RoundTripSetPointData != null)
            {
                foreach (var roundTripSetPointDataBase in this.RoundTripSetPointData)
                {
                    roundTripSetPointDataBase.DataMapping(testData);
                }
            }
        }

        #endregion

        #region ImportCommonData
        /// <summary>
        /// Copies by position: cycle i of this point imports from cycle i of the source. Nothing is
        /// copied when the source is not a final-result point or when either collection is null.
        /// </summary>
        public override void ImportCommonData(TemperatureSetPointDataBase spData)
        {
            TemperatureDUTSetPointDataFinalResultBase spDataFinalResult = spData as TemperatureDUTSetPointDataFinalResultBase;
            if (spDataFinalResult != null && spDataFinalResult.RoundTripSetPointData != null && this.RoundTripSetPointData != null)
            {
                // The source must have at least as many cycles as this point; any extra source
                // cycles are ignored.
                if (this.RoundTripSetPointData.Count > spDataFinalResult.RoundTripSetPointData.Count) return;

                for (int i = 0; i < this.RoundTripSetPointData.Count; i++)
                {
                    this.RoundTripSetPointData[i].ImportCommonData(spDataFinalResult.RoundTripSetPointData[i]);
                }
            }
        }
        #endregion

        #region Select
        /// <summary>
        /// Flattens each cycle's own Select results into one list in cycle order. The list is empty
        /// when there is no collection.
        /// </summary>
        public List<ResultType> Select<SetPointDataType, ResultType>(Func<SetPointDataType, ResultType> func) where SetPointDataType : SetPointDataBase
        {
            List<ResultType> rets = new List<ResultType>();
            if (RoundTripSetPointData != null)
            {
                foreach (TemperatureDUTRoundTripSetPointDataBase roundTripSetPointDataBase in RoundTripSetPointData)
                {
                    rets.AddRange(roundTripSetPointDataBase.Select<SetPointDataType, ResultType>(func));
                }
            }

            return rets;
        }

        /// <summary>
        /// Adds one value per cycle whose ascending leg is of the requested type and skips the
        /// others, so positions in the result need not match cycle indexes.
        /// </summary>
        public List<ResultType> SelectASCData<SetPointDataType, ResultType>(Func<SetPointDataType, ResultType> func) where SetPointDataType : SetPointDataBase
        {
            List<ResultType> rets = new List<ResultType>();
            if (this.RoundTripSetPointData != null)
            {
                foreach (TemperatureDUTRoundTripSetPointDataBase r in this.RoundTripSetPointData)
                {
                    SetPointDataType subData = r.AscSetPointData as SetPointDataType;
                    if (subData != null) rets.Add(func(subData));
                }
            }
            return rets;
        }

        /// <summary>
        /// The descending counterpart of SelectASCData, with the same skipping rule for legs of
        /// another type.
        /// </summary>
        public List<ResultType> SelectDESCData<SetPointDataType, ResultType>(Func<SetPointDataType, ResultType> func) where SetPointDataType : SetPointDataBase
        {
            List<ResultType> rets = new List<ResultType>();
            if (this.RoundTripSetPointData != null)
            {
                foreach (TemperatureDUTRoundTripSetPointDataBase r in this.RoundTripSetPointData)
                {
                    SetPointDataType subData = r.DescSetPointData as SetPointDataType;
                    if (subData != null) rets.Add(func(subData));
                }
            }
            return rets;
        }
        #endregion

        #region Uncertainty
        /// <summary>
        /// Assigns the given uncertainty and model id to every existing ascending and descending
        /// leg. This point's own Uncertainty and UncertaintyModelID are not changed.
        /// </summary>
        public void SetUncertainty(SetPointUncertainty uncertainty, string modelID)
        {
            if (this.RoundTripSetPointData != null)
            {
                foreach (var roundTripSetPointDataBase in this.RoundTripSetPointData)
                {
                    if (roundTripSetPointDataBase.AscSetPointData != null)
                    {
                        roundTripSetPointDataBase.AscSetPointData.Uncertainty = uncertainty;
                        roundTripSetPointDataBase.AscSetPointData.UncertaintyModelID = modelID;
                    }
                    if (roundTripSetPointDataBase.DescSetPointData != null)
                    {
                        roundTripSetPointDataBase.DescSetPointData.Uncertainty = uncertainty;
                        roundTripSetPointDataBase.DescSetPointData.UncertaintyModelID = modelID;
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the model id on every existing leg and leaves the uncertainty values alone.
        /// </summary>
        public void SetUncertaintyModel(string modelID)
        {
            if (RoundTripSetPointData != null)
            {
                foreach (TemperatureDUTRoundTripSetPointDataBase roundTripSetPointDataBase in RoundTripSetPointData)
                {
                    if (roundTripSetPointDataBase.AscSetPointData != null)
                    {
                        roundTripSetPointDataBase.AscSetPointData.UncertaintyModelID = modelID;
                    }

                    if (roundTripSetPointDataBase.DescSetPointData != null)
                    {
                        roundTripSetPointDataBase.DescSetPointData.UncertaintyModelID = modelID;
                    }
                }
            }
        }
        #endregion

        #region IsCalibrated
        /// <summary>
        /// A point counts as calibrated when any leg has a pass result or a recorded elapsed time;
        /// null cycles are tolerated through ?. With no collection it falls back to the base check.
        /// </summary>
        public override bool IsCalibrated()
        {
            if (this.RoundTripSetPointData != null)
            {
                return this.RoundTripSetPointData.Any(t => (t?.AscSetPointData != null && (t.AscSetPointData.Passed.HasValue || !string.IsNullOrEmpty(t.AscSetPointData.TestElapsedTime))) || (t?.DescSetPointData != null && (t.DescSetPointData.Passed.HasValue || !string.IsNullOrEmpty(t.DescSetPointData.TestElapsedTime))));
            }
            else
                return base.IsCalibrated();
        }
        #endregion

        #region Get/Set device
        /// <summary>
        /// Forwards the device to every non-null cycle, and does nothing when there is no
        /// collection.
        /// </summary>
        public override void SetReference_T(LabDevice device)
        {
            if (this.RoundTripSetPointData == null)
                return;

            foreach (TemperatureDUTRoundTripSetPointDataBase pt in this.RoundTripSetPointData)
            {
                if (pt != null)
                {
                    pt.SetReference_T(device);
                }
            }
        }

        /// <summary>
        /// Forwards the device to every non-null cycle, and does nothing when there is no
        /// collection.
        /// </summary>
        public override void SetReference_E(LabDevice device)
        {
            if (this.RoundTripSetPointData == null)
                return;

            foreach (TemperatureDUTRoundTripSetPointDataBase pt in this.RoundTripSetPointData)
            {
                if (pt != null)
                {
                    pt.SetReference_E(device);
                }
            }
        }

        /// <summary>
        /// The out lists are always created, so callers get empty lists rather than null when there
        /// are no cycles. Each cycle's devices are appended in cycle order, and duplicates are
        /// kept.
        /// </summary>
        public override void GetReferences(out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            devices_T = new List<LabDevice>();
            devices_E = new List<LabDevice>();

            if (this.RoundTripSetPointData == null)
                return;

            List<LabDevice> devT;
            List<LabDevice> devE;
            foreach (TemperatureDUTRoundTripSetPointDataBase pt in this.RoundTripSetPointData)
            {
                if (pt != null)
                {
                    pt.GetReferences(out devT, out devE);

                    devices_T.AddRange(devT);
                    devices_E.AddRange(devE);
                }
            }
        }

        /// <summary>
        /// Creates and fills the out lists the same way GetReferences does, using each non-null
        /// cycle's controller and field devices.
        /// </summary>
        public override void GetOtherDevices(out List<LabDevice> devices_Controller, out List<LabDevice> devices_Field)
        {
            devices_Controller = new List<LabDevice>();
            devices_Field = new List<LabDevice>();

            if (this.RoundTripSetPointData == null)
                return;

            List<LabDevice> devController;
            List<LabDevice> devField;
            foreach (TemperatureDUTRoundTripSetPointDataBase pt in this.RoundTripSetPointData)
            {
                if (pt != null)
                {
                    pt.GetOtherDevices(out devController, out devField);

                    devices_Controller.AddRange(devController);
                    devices_Field.AddRange(devField);
                }
            }
        }

        /// <summary>
        /// A missing collection is invalid. Null cycles are skipped as valid, and an empty
        /// collection is valid.
        /// </summary>
        public override bool IsValidReference()
        {
            if (this.RoundTripSetPointData == null)
                return false;

            return this.RoundTripSetPointData.All(t =>
                {
                    return t == null || t.IsValidReference();
                });
        }

        /// <summary>
        /// Forwards the refresh to every non-null cycle.
        /// </summary>
        public override void RefreshSetPointDatasReference(LabDevice device)
        {
            if (this.RoundTripSetPointData == null)
                return;

            foreach (TemperatureDUTRoundTripSetPointDataBase pt in this.RoundTripSetPointData)
            {
                if (pt != null)
                {
                    pt.RefreshSetPointDatasReference(device);
                }
            }
        }

        /// <summary>
        /// Forwards the device list to every non-null cycle.
        /// </summary>
        public override void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
        {
            if (this.RoundTripSetPointData == null)
                return;

            foreach (TemperatureDUTRoundTripSetPointDataBase pt in this.RoundTripSetPointData)
            {
                if (pt != null)
                {
                    pt.RefreshSetPointDatasOtherDevices(devices);
                }
            }
        }
        #endregion
    }
}
