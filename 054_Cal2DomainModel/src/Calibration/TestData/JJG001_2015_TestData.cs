/*
 * Holds one atmospheric pressure sensor calibration record for JJG 001-2015 and evaluates it:
 * readings, hysteresis, stability, appearance, uncertainty, chart points and history errors.
 * InitilizeProfile builds one AtmosphericPressureSensorSetPointFinalResult per profile point and
 * one round-trip reading per cycle. The same reading objects sit both in the flat PressureData
 * list and in each result's SetPointDataList. Calculate runs the appearance check, then
 * CalculateAllSetpoints, which calls each result's Calculate and so CalculateSingleSetPoint here,
 * and then CalculateStabilityData. It combines the item statuses into TestResult and
 * NoPassContent. The tolerance and maximum-error setters also rewrite the matching display
 * strings, so the numeric values should be set through their properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Data;
using System.ComponentModel.Composition;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Utils.TestData;
using Cal2.MetrologyBase;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;

using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 大气压力传感器JJG 001-2015 的校准数据
    /// </summary>
    [Serializable]
    public class JJG001_2015_TestData : TestDataBase
    {
        #region Ctor.
        /// <summary>
        /// Parameterless construction still calls Initialize, but Initialize stops right after
        /// base.Initialize while UUTInfo is null. An empty record therefore gets no profile data
        /// until Initialize runs again with a UUT.
        /// </summary>
        public JJG001_2015_TestData()
        {
            Initialize();
        }
        /// <summary>
        /// Builds the record for a given UUT, profile and accuracy grade, then lays out the
        /// set-point structure through Initialize.
        /// </summary>
        public JJG001_2015_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }
        #endregion

        #region TestData Properties
        private int _UUTEMFDecimalDigits;
        /// <summary>
        /// Decimal digits derived from the UUT resolution in Initialize. AssignmentData uses them
        /// to round UUT readings when the output signal is not pressure, and repeatability data
        /// uses them for value formatting.
        /// </summary>
        public int UUTEMFDecimalDigits
        {
            set { SetPropertyValue(ref _UUTEMFDecimalDigits, value, () => UUTEMFDecimalDigits); }
            get { return _UUTEMFDecimalDigits; }
        }

        /// <summary>
        /// Builds a new list on every get. It holds only the appearance, reading-error and
        /// stability statuses; hysteresis is not among them. IsValidData, Calculate and IsPass all
        /// judge the record from this list.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfReadingError,
                    TestItemOfStability
                };
            }
        }

        /// <summary>
        /// Only the appearance check counts as a visual item. The base class presumably reads it
        /// through GetIsVisualTestItemPass.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>
                {
                    TestItemOfAppearanceCheck,
                };
            }
        }

        /// <summary>
        /// Pass text or tolerance/maximum summary written by CalculateAllSetpointsError.
        /// CalculateAllSetpoints sets it to "/" when readings are incomplete.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }
        public string HysteresisErrorResultMessage { get; set; }
        public string StabilityErrorResultMessage { get; set; }

        #region ICalibrationDataItemSetting

        /// <summary>
        /// 初始化校准项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }
        /// <summary>
        /// Syncs the item statuses with the user's calibration-item settings, matched by the codes
        /// "HysteresisError" and "Stability". A finished Pass or UnPass result is kept unless isNew
        /// is true, so reopening a record does not wipe its results. Any other selected status is
        /// copied through Parse, and the matching IsCheck flag is cleared.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem item = null;

            // The appearance item reads its own setting from the same collection. The getter
            // creates the item lazily if it is still missing.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);

            // Reading error is always measured, whatever the settings say.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // Hysteresis needs both the setting entry and a round-trip profile. A one-way profile
            // forces NotCalibration even if the user selected the item.
            if (item != null && IsRoundTrip)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckHysteresisError = true;
                    if (isNew || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass
                        && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.IsCheckHysteresisError = false;
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID); 
                }
            }
            else
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }

            item = calItemsSetting.Where(t => t.Code == "Stability").FirstOrDefault();

            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckStability = true;
                    if (isNew || (this.TestItemOfStability != CalibrationRecordTestItemStatus.Pass && this.TestItemOfStability != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.IsCheckStability = false;
                    TestItemOfStability = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);

                    // With stability switched off, the final-value text explains why. A first
                    // calibration shows the localized first-calibration text; any other service
                    // condition shows the NotCalibration status text.
                    if (this.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                    {
                        this.StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                    }
                    else
                    {
                        this.StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                    }

                    this.StabilityErrorResultMessage = this.TestItemOfStability.ToString();
                }
            }
            else
            {
                this.IsCheckStability = false;
                TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
            }
        }

        /// <summary>
        /// 初始化校准项目
        /// </summary>
        public void InitialCalibrationItems()
        {
            PressureCalibrationProfile pressureProfile = this.Profile as PressureCalibrationProfile;

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            if (pressureProfile != null
                        && pressureProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                IsRoundTrip = false;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                IsCheckHysteresisError = false;
            }
            else
            {
                IsRoundTrip = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                IsCheckHysteresisError = true;
            }
            TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
            IsCheckStability = false;

            TestItemOfAppearanceCheckWithCode.IsCheck = false;
        }

        /// <summary>
        /// Copies only the appearance-check item from another record of this same type. Other types
        /// and null are ignored. Assigning through the property runs its setter, which
        /// reverse-binds the copied item to this record's TestItemOfAppearanceCheck.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                JJG001_2015_TestData tempTestData = testdata as JJG001_2015_TestData;
                if (tempTestData != null)
                {
                    this.TestItemOfAppearanceCheckWithCode = tempTestData.TestItemOfAppearanceCheckWithCode;
                }
            }
        }

        #endregion

        #region TestItemOfAppearanceCheck
        /// <summary>
        /// Defaults to Pass, so the lazily created WithCode item below starts with IsPass true.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true); }
            get { return _TestItemOfAppearanceCheck; }
        }
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        /// <summary>
        /// Lazily creates the appearance item with IsCheck set and IsPass taken from the current
        /// status. TestItemStatusBinding ties it to TestItemOfAppearanceCheck. Setting a
        /// replacement item calls TestItemStatusReverseBinding only when SetPropertyValue returns
        /// true.
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                return _TestItemOfAppearanceCheckWithCode ?? (_TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                {
                    IsCheck = true,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck)
                }.TestItemStatusBinding(() => this.TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                if( SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary>
        /// 进行外观检查
        /// </summary>
        /// <returns></returns>
        public bool DoAppearanceCheck()
        {
            // A NotCalibration appearance status counts as passed and is left untouched. Otherwise
            // the status is copied from the bound item first, and then only a Pass result returns
            // true.
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
                return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }
        #endregion
        #region TestItemOfStability
        private bool _IsCheckStability = false;
        /// <summary>
        /// Set by InitialCalibrationItems when stability is selected for calibration. The
        /// calculations here go by TestItemOfStability, not by this flag.
        /// </summary>
        public bool IsCheckStability
        {
            set { SetPropertyValue(ref _IsCheckStability, value, () => IsCheckStability); }
            get { return _IsCheckStability; }
        }
        private CalibrationRecordTestItemStatus _TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfStability
        {
            set { SetPropertyValue(ref _TestItemOfStability, value, "TestItemOfStability", true); }
            get
            {
                return _TestItemOfStability;
            }
        }
        /// <summary>
        /// Returns a fresh item built from the current status on every get. Changes made to the
        /// returned object do not flow back into TestItemOfStability.
        /// </summary>
        public TestResultItemWithBool TestItemOfStabilityWithCode
        {
            get
            {
                return new TestResultItemWithBool("Stability") { TestItemStatus = TestItemOfStability };
            }
        }

        private double _MaxStabilityValueError = Double.NaN;
        /// <summary>
        /// The largest-magnitude stability error across set points, with its sign, filled in by
        /// CalculateStabilityData. NaN shows as "/". Otherwise the text is formatted with
        /// UUTDecimalDigits and the UUT range unit. The backing field is assigned directly, so
        /// change notification comes only from MaxStabilityValueErrorStr.
        /// </summary>
        public double MaxStabilityValueError
        {
            get { return _MaxStabilityValueError; }
            set
            {
                var current = this.UUTInfo as PressureGaugeInfo;
                
                if (Double.IsNaN(value))
                {
                    MaxStabilityValueErrorStr = @"/";
                }
                else
                {
                    MaxStabilityValueErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, current.Range.Unit.ToString());
                }

                _MaxStabilityValueError = value;
            }
        }

        private string _MaxStabilityValueErrorStr = @"/";
        public string MaxStabilityValueErrorStr
        {
            set { SetPropertyValue(ref _MaxStabilityValueErrorStr, value, () => MaxStabilityValueErrorStr); }
            get { return _MaxStabilityValueErrorStr; }
        }

        private string _StabilityFinalValueErrorStr;
        /// <summary>
        /// 稳定性的最终误差
        /// </summary>
        public string StabilityFinalValueErrorStr
        {
            set { SetPropertyValue(ref _StabilityFinalValueErrorStr, value, () => StabilityFinalValueErrorStr); }
            get { return _StabilityFinalValueErrorStr; }
        }

        private double _ToleranceOfStability;
        /// <summary>
        /// Stability tolerance, set by CalculateToleranceOfPressureData from the reading tolerance.
        /// The percent text divides it by the pressure span. For example, 0.3 on a range of 50 to
        /// 110 gives 0.3 / 60 × 100 = 0.5, passed on with 2 digits and "%". NaN turns both texts
        /// into "/".
        /// </summary>
        public double ToleranceOfStability
        {
            get { return _ToleranceOfStability; }
            set
            {
                var current = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    ToleranceOfStabilityStr = @"/";
                    ToleranceOfStabilityPercentStr = @"/";
                }
                else
                {
                    ToleranceOfStabilityStr = String.Format(@"{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), current.Range.Unit.ToString());
                    ToleranceOfStabilityPercentStr = DecimalDigitsRound.GetBindingValue((value / Math.Abs(current.Range.Up.P - current.Range.Down.P)) * 100, 2, @"%");
                }

                _ToleranceOfStability = value;
            }
        }

        private string _ToleranceOfStabilityStr = @"/";
        public string ToleranceOfStabilityStr
        {
            set { SetPropertyValue(ref _ToleranceOfStabilityStr, value, () => ToleranceOfStabilityStr); }
            get { return _ToleranceOfStabilityStr; }
        }
        private string _ToleranceOfStabilityPercentStr;
        public string ToleranceOfStabilityPercentStr
        {
            set { SetPropertyValue(ref _ToleranceOfStabilityPercentStr, value, () => ToleranceOfStabilityPercentStr); }
            get { return _ToleranceOfStabilityPercentStr; }
        }

        /// <summary>
        /// Clears every per-point stability reading and then the summary values. The order matters:
        /// setting the doubles to NaN first writes "/" into the texts, and the next line overwrites
        /// three of them with empty strings. ToleranceOfStabilityPercentStr therefore stays "/".
        /// </summary>
        public void ClearStabilityData()
        {
            if (this.SetPointResult != null)
            {
                foreach (AtmosphericPressureSensorSetPointFinalResult item in this.SetPointResult)
                {
                    item.ClearTestData();
                }
            }

            MaxStabilityValueError = ToleranceOfStability = double.NaN;
            StabilityFinalValueErrorStr = MaxStabilityValueErrorStr = ToleranceOfStabilityStr = string.Empty;
        }

        /// <summary>
        /// 稳定性的数据是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsValidStabilityData()
        {
            if (this.SetPointResult == null || this.SetPointResult.Count == 0) return false;
            foreach (AtmosphericPressureSensorSetPointFinalResult item in this.SetPointResult)
            {
                if (item.ValidData() == false || item.ValidStabilityData() == false) return false;
            }
            return true;
        }

        /// <summary>
        /// 计算稳定性数据
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public bool CalculateStabilityData(StringBuilder NoPassContentStringBuilder)
        {
            if (IsValidStabilityData() == false)
            {
                this.StabilityFinalValueErrorStr = "/";
                return false;
            }

            if (this.TestItemOfStability == CalibrationRecordTestItemStatus.NotCalibration
                || this.TestItemOfStability == CalibrationRecordTestItemStatus.Unknown)
            {
                if (this.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                {
                    this.StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION"); 
                }
                else
                {
                    this.StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                }
                return true;
            }

            // Resetting to NaN lets the first point seed the running maximum. For example, point
            // errors of 0.2, -0.4 and 0.3 leave -0.4.
            MaxStabilityValueError = double.NaN;
            foreach (AtmosphericPressureSensorSetPointFinalResult item in this.SetPointResult)
            {
                if (item.Calculate() == false) return false;
                // The per-point stability error with the largest magnitude is kept, with its sign.
                // A NaN start lets the first point seed the value.
                if (double.IsNaN(MaxStabilityValueError) || Math.Abs(MaxStabilityValueError) < Math.Abs(item.MaxStabilityError)) MaxStabilityValueError = item.MaxStabilityError;
            }

            // The maximum is rounded to 7 places before comparing, so floating-point noise cannot
            // tip a value that equals the tolerance. For example, |-0.4| against a tolerance of
            // 0.3 gives UnPass. The NaN tolerance of a disabled item would also fail the
            // comparison.
            if (Math.Abs(Math.Round(this.MaxStabilityValueError, 7)) <= ToleranceOfStability)
            {
                TestItemOfStability = CalibrationRecordTestItemStatus.Pass;
                IsStabilityErrorPass = true;
            }
            else
            {
                TestItemOfStability = CalibrationRecordTestItemStatus.UnPass;
                IsStabilityErrorPass = false;
                NoPassContentStringBuilder.Append(String.Format(@"{0} : {1}——{2} : {3}    ; {4} : {5}" + "\r\n", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABILITY"), GetCalItemSettingTxt(TestItemOfStabilityWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), ToleranceOfStabilityStr, LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"), MaxStabilityValueErrorStr)); 
            }

            // The formatted maximum only replaces the final text when it is non-empty. After
            // ClearStabilityData, which leaves an empty string, the final text keeps its previous
            // content.
            if (String.IsNullOrEmpty(MaxStabilityValueErrorStr) == false) StabilityFinalValueErrorStr = MaxStabilityValueErrorStr;

            return true;
        }


        /// <summary>
        /// 从上次校准记录中初始化稳定性的的信息
        /// </summary>
        /// <param name="testdata"></param>
        public void InitialCalibrationDataLastTime(JJG001_2015_TestData testdata)
        {
            if (testdata == null || testdata.SetPointResult == null) return;

            foreach (AtmosphericPressureSensorSetPointFinalResult sspData in this.SetPointResult)
            {
                if (sspData == null) continue;
                AtmosphericPressureSensorSetPointFinalResult data = testdata.SetPointResult.Where(t => t.CalibrationPoint.SetPoint == sspData.CalibrationPoint.SetPoint).FirstOrDefault();
                if (data != null)
                {
                    sspData.LatestCycleAverageReadingError = data.AverageReadingError;
                    sspData.LatestCycleAverageReadingErrorString = data.AverageReadingErrorString;
                }
            }
        }
        #endregion

        private bool _IsRoundTrip = true;
        /// <summary>
        /// True when the profile measures both rising and falling pressures. It gates hysteresis in
        /// InitialCalibrationItems and is reset from the profile division method.
        /// </summary>
        public bool IsRoundTrip
        {
            set { SetPropertyValue(ref _IsRoundTrip, value, () => IsRoundTrip); }
            get { return _IsRoundTrip; }
        }

        private CalculationMethod _CalculationMethod = CalculationMethod.Unknown;

        /// <summary>
        /// 计算方法
        /// 参考计算，参考传递，两种方法选择
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, () => this.CalculationMethod); }
        }

        #region TestItemOfReadingError

        private bool _IsCheckHysteresisError = false;
        public bool IsCheckHysteresisError
        {
            set { SetPropertyValue(ref _IsCheckHysteresisError, value, () => IsCheckHysteresisError); }
            get { return _IsCheckHysteresisError; }
        }

        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// When the status actually changes to NotCalibration, hysteresis is forced to
        /// NotCalibration too, since hysteresis is derived from the same readings. A repeated
        /// assignment of the same value skips this only if SetPropertyValue returns false for it.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            set
            {
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
            get { return _TestItemOfReadingError; }
        }
        /// <summary>
        /// Fresh item built on each get; it is used to describe the reading-error item in failure
        /// messages.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = TestItemOfReadingError };
            }
        }

        #endregion

        #region TestItemOfHysteresisError
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true); }
            get { return _TestItemOfHysteresisError; }
        }
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError") { TestItemStatus = TestItemOfHysteresisError };
            }
        }
        #endregion

        /// <summary>
        /// 压力数据
        /// </summary>
        ObservableCollection<RoundTripAtmosphericPressureSensorSetPointData> _PressureData;
        /// <summary>
        /// Flat list of every cycle's round-trip reading for all points, in point-major order. The
        /// objects are shared with SetPointResult[i].SetPointDataList, so clearing or editing one
        /// view changes the other.
        /// </summary>
        public ObservableCollection<RoundTripAtmosphericPressureSensorSetPointData> PressureData
        {
            set { SetPropertyValue(ref _PressureData, value, () => PressureData); }
            get { return _PressureData; }
        }

        /// <summary>
        /// Not serialized, so after deserialization the view is null until
        /// InitilizeGroupedTestDataList rebuilds it from PressureData.
        /// </summary>
        [NonSerialized]
        ListCollectionView _GroupedTestDataList;
        public ListCollectionView GroupedTestDataList
        {
            set { SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList); }
            get { return _GroupedTestDataList; }
        }

        /// <summary>
        /// One result per profile point. Each result owns its cycles' readings and the point-level
        /// maxima used for chart, uncertainty and history.
        /// </summary>
        ObservableCollection<AtmosphericPressureSensorSetPointFinalResult> _SetPointResult = new ObservableCollection<AtmosphericPressureSensorSetPointFinalResult>();
        /// <summary>
        /// 一个检定点测试若干个循环的最终数据集合
        /// </summary>
        public ObservableCollection<AtmosphericPressureSensorSetPointFinalResult> SetPointResult
        {
            set { SetPropertyValue(ref _SetPointResult, value, () => SetPointResult); }
            get { return _SetPointResult; }
        }

        #region Conversion Table Dependent
        /// <summary>
        /// 最大读数误差
        /// </summary>
        private double _MaxReadingError = Double.NaN;
        /// <summary>
        /// Disables the symbol handler before the strings change. CalculateAllSetpointsError
        /// enables it again only when a real maximum exists. The absolute text goes through
        /// GetBindingValueWithPlusSign in the range's Down unit. The percent is relative to
        /// GetOutputRange: an error of 0.12 on a 60-wide span gives 0.2.
        /// </summary>
        public double MaxReadingError
        {
            set
            {
                MaxReadingErrorSymbolHandler.IsAvailable = false;

                if (Double.IsNaN(value))
                {
                    MaxReadingErrorStr = @"/";
                    MaxReadingErrorPercentStr = @"/";
                }
                else
                {
                    var current = UUTInfo as AtmosphericPressureSensorInfo;
                    MaxReadingErrorStr = GetBindingValueWithPlusSign(value, UUTDecimalDigits, current.Range.Down.SUnit);

                    var outputRange = this.GetOutputRange();
                    MaxReadingErrorPercentStr = DecimalDigitsRound.GetBindingValue((value / Math.Abs(outputRange)) * 100, 2, @"%");
                }

                SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError);
            }
            get { return _MaxReadingError; }
        }
        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr); }
            get { return _MaxReadingErrorStr; }
        }

        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;
        /// <summary>
        /// Lazily created. On first use, or whenever its Source is null, it is bound to this object
        /// and registers the two maximum-reading-error strings. A handler assigned from outside is
        /// therefore wired up on its next get.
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
                    _MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorPercentStr);
                }

                return _MaxReadingErrorSymbolHandler;
            }
            set { SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => this.MaxReadingErrorSymbolHandler); }
        }

        private string _MaxReadingErrorPercentStr;
        public string MaxReadingErrorPercentStr
        {
            set { SetPropertyValue(ref _MaxReadingErrorPercentStr, value, () => MaxReadingErrorPercentStr); }
            get { return _MaxReadingErrorPercentStr; }
        }

        /// <summary>
        /// 最大滞后误差
        /// </summary>
        private double _MaxHysteresisError = Double.NaN;
        /// <summary>
        /// Hysteresis maximum, formatted like the reading maximum but without the plus-sign helper.
        /// A NaN value shows "/" in both texts.
        /// </summary>
        public double MaxHysteresisError
        {
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = @"/";
                    MaxHysteresisErrorPercentStr = @"/";
                }
                else
                {
                    var current = UUTInfo as AtmosphericPressureSensorInfo;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, current.Range.Down.SUnit);

                    var outputRange = this.GetOutputRange();
                    MaxHysteresisErrorPercentStr = DecimalDigitsRound.GetBindingValue((value / Math.Abs(outputRange)) * 100, 2, @"%");
                }

                SetPropertyValue(ref _MaxHysteresisError, value, () => MaxHysteresisError);
            }
            get { return _MaxHysteresisError; }
        }

        private string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorStr
        {
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value, () => MaxHysteresisErrorStr); }
            get { return _MaxHysteresisErrorStr; }
        }

        private string _MaxHysteresisErrorPercentStr;
        public string MaxHysteresisErrorPercentStr
        {
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, () => MaxHysteresisErrorPercentStr); }
            get { return _MaxHysteresisErrorPercentStr; }
        }

        /// <summary>
        /// 误差允许值
        /// </summary>
        private double _ToleranceOfReading;
        /// <summary>
        /// Reading tolerance, shown with a "±" prefix in the range's Down unit. Its percent form
        /// divides by the span, for example 0.3 / 60 × 100 = 0.5. NaN means the item is not
        /// calibrated and shows "/".
        /// </summary>
        public double ToleranceOfReading
        {
            set
            {
                if (Double.IsNaN(value))
                {
                    ToleranceOfReadingStr = @"/";
                    ToleranceOfReadingPercentStr = @"/";
                }
                else
                {
                    var current = UUTInfo as AtmosphericPressureSensorInfo;
                    ToleranceOfReadingStr = String.Format(@"±{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), current.Range.Down.SUnit);

                    var outputRange = GetOutputRange();
                    ToleranceOfReadingPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(outputRange) * 100, 2, "%");
                }

                SetPropertyValue(ref _ToleranceOfReading, value, () => ToleranceOfReading);
            }
            get { return _ToleranceOfReading; }
        }

        private string _ToleranceOfReadingStr;
        public string ToleranceOfReadingStr
        {
            set { SetPropertyValue(ref _ToleranceOfReadingStr, value, () => ToleranceOfReadingStr); }
            get { return _ToleranceOfReadingStr; }
        }

        private string _ToleranceOfReadingPercentStr;
        public string ToleranceOfReadingPercentStr
        {
            set { SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, () => ToleranceOfReadingPercentStr); }
            get { return _ToleranceOfReadingPercentStr; }
        }


        /// <summary>
        /// 滞后误差允许值
        /// </summary>
        private double _ToleranceOfHysteresisError;
        /// <summary>
        /// Hysteresis tolerance. CalculateToleranceOfPressureData always sets it to
        /// |ToleranceOfReading|. Its text has no "±" prefix because hysteresis is an unsigned
        /// difference.
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            set
            {
                if (Double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = @"/";
                    ToleranceOfHysteresisPercentStr = @"/";
                }
                else
                {
                    var current = UUTInfo as AtmosphericPressureSensorInfo;
                    ToleranceOfHysteresisErrorStr = String.Format(@"{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), current.Range.Down.SUnit);

                    var outputRange = GetOutputRange();
                    ToleranceOfHysteresisPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(outputRange) * 100, 2, "%");
                }

                SetPropertyValue(ref _ToleranceOfHysteresisError, value, () => ToleranceOfHysteresisError);
            }
            get { return _ToleranceOfHysteresisError; }
        }

        private string _ToleranceOfHysteresisErrorStr;
        public string ToleranceOfHysteresisErrorStr
        {
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, () => ToleranceOfHysteresisErrorStr); }
            get { return _ToleranceOfHysteresisErrorStr; }
        }

        private string _ToleranceOfHysteresisPercentStr;
        public string ToleranceOfHysteresisPercentStr
        {
            set { SetPropertyValue(ref _ToleranceOfHysteresisPercentStr, value, () => ToleranceOfHysteresisPercentStr); }
            get { return _ToleranceOfHysteresisPercentStr; }
        }

        /// <summary>
        /// Must run before any per-point or summary comparison, because those read these
        /// tolerances. Hysteresis and stability reuse the absolute reading tolerance. When reading
        /// is Unknown or NotCalibration the reading tolerance is NaN, and Math.Abs(NaN) passes NaN
        /// on to the enabled items as well.
        /// </summary>
        public virtual void CalculateToleranceOfPressureData()
        {
            // 校准项目进行校准的时候，误差要进行计算
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown
                && this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ToleranceOfReading = GetSingleSetPointTolerance(null);
            }
            else
            {
                ToleranceOfReading = Double.NaN;
            }

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown
                && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
            }
            else
            {
                ToleranceOfHysteresisError = Double.NaN;
            }

            if (this.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration
                && this.TestItemOfStability != CalibrationRecordTestItemStatus.Unknown)
            {
                ToleranceOfStability = Math.Abs(ToleranceOfReading);
            }
            else
            {
                ToleranceOfStability = Double.NaN;
            }
        }

        /// <summary>
        /// Uses Enumerable.All, so an empty PressureData yields true. ValidSingleSetPoint itself
        /// returns true for every record while reading error is NotCalibration.
        /// </summary>
        public bool IsValidPressureData()
        {
            // 判断校准记录能否有效
            return PressureData.All(spData => ValidSingleSetPoint(spData));
        }

        #endregion
        #endregion

        #region TestDataBase inherit

        /// <summary>
        /// Stops after base.Initialize when no UUT is attached. Otherwise it clears results and
        /// derives the digit counts from the UUT. For pressure output, the reference keeps one more
        /// digit than the UUT: 2 UUT digits give 3 reference digits. For other outputs both come
        /// from GetRoundDigits(6), and the reference only when the range is non-empty. It then
        /// rebuilds the profile structure and the grouped view.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (this.UUTInfo == null) return;
            this.Clear();
            var current = this.UUTInfo as AtmosphericPressureSensorInfo;

            UUTEMFDecimalDigits = DecimalDigitsRound.GetDataDigits(current.Resolution);
            if (current.OutputSignal.Type == SignalType.Pressure)
                UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(current.Resolution);
            else
                UUTDecimalDigits = current.Range.GetRoundDigits(6);

            if (current.OutputSignal.Type == SignalType.Pressure)
            {
                ReferenceDecimalDigits = UUTDecimalDigits + 1;
            }
            else if (current.Range != null && !current.Range.IsEmpty())
            {
                ReferenceDecimalDigits = current.Range.GetRoundDigits(6);
            }

            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Unknown ? GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod : GlobalParam.Instance.CalculationMethod;

            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// Rebuilds all reading and result objects from the profile, discarding earlier data. For 3
        /// points and 2 cycles this creates 3 results of 2 readings each, and 6 PressureData
        /// entries numbered 1,1,2,2,3,3. The profile is required to have Points and Cycles. Nothing
        /// is built when the profile or its Points is null.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            PressureData = new ObservableCollection<RoundTripAtmosphericPressureSensorSetPointData>();
            this.SetPointResult = new ObservableCollection<AtmosphericPressureSensorSetPointFinalResult>();
            if (this.Profile != null && this.Profile.Points != null)
            {
                for (int i = 0; i < this.Profile.Points.Count; i++)
                {
                    var item = new AtmosphericPressureSensorSetPointFinalResult(this);
                    for (int cycleIndex = 0; cycleIndex < this.Profile.Cycles; cycleIndex++)
                    {
                        var spData = new RoundTripAtmosphericPressureSensorSetPointData();

                        // Each reading gets the back-reference and its cycle, sequence and set
                        // point before use. The tolerance and validation helpers it calls reach
                        // this record through TestData.
                        spData.TestData = this;
                        spData.CycleIndex = cycleIndex;
                        spData.SequenceNumber = i + 1;
                        spData.SetPoint = this.Profile.Points[i].SetPoint;
                        // Optionally seeds both reference values with the nominal set point, so a
                        // new record starts with the references filled in.
                        if (isInitilizeRefValue)
                        {
                            spData.AscRefValue = this.Profile.Points[i].SetPoint;
                            spData.DescRefValue = this.Profile.Points[i].SetPoint;
                        }
                        // The nominal value is the set point converted to the sensor's output
                        // signal, which matters for electrical outputs.
                        spData.NominalValue = (this.UUTInfo as AtmosphericPressureSensorInfo).PressureToEMF(this.Profile.Points[i].SetPoint);
                        spData.CalibrationPoint = this.Profile.Points[i];
                        item.SetPointDataList.Add(spData);

                        PressureData.Add(spData);
                    }
                    item.SetPoint = this.Profile.Points[i].SetPoint;
                    item.CalibrationPoint = this.Profile.Points[i];
                    SetPointResult.Add(item);
                }

                // Rounds the calibration points for display, then numbers the results in
                // collection order.
                this.Profile.RoundSetPoint(this.PressureData.Select(t => t.CalibrationPoint), this);
                SequencingService.SetCollectionSequence(SetPointResult);

                // 根据测试程序里面的测试项目确定相应的测试项目状态
                if (this.Profile.UUTConfiguration != null
                        && this.Profile.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // For ISO 17025 configurations, only a Symmetric division counts as round trip
                    // and measures hysteresis. Every other division is treated as one way here,
                    // overriding the earlier settings.
                    this.IsCheckHysteresisError = (this.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric);
                    if (!this.IsCheckHysteresisError)
                    {
                        this.IsRoundTrip = false;
                        this.TestItemOfHysteresisError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
                    }
                    else
                    {
                        this.IsRoundTrip = true;
                        this.TestItemOfHysteresisError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new test session timestamp and groups the readings by "CycleNumber" for
        /// display. It does nothing before PressureData exists.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (this.PressureData == null) return;

            StartTestDate = DateTime.Now;
            FinishTestDate = null;
            this.GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        /// <summary>
        /// Resets the reading and hysteresis results and every reading's measured data. Stability
        /// results are not touched here; ClearStabilityData does that. Setting the maxima and
        /// tolerances to NaN also turns their texts into "/".
        /// </summary>
        public override void Clear()
        {
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            MaxReadingError = MaxHysteresisError = double.NaN;
            ToleranceOfReading = ToleranceOfHysteresisError = double.NaN;

            if (this.PressureData != null)
            {
                foreach (RoundTripAtmosphericPressureSensorSetPointData item in this.PressureData)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Returns false when all three listed items are NotCalibration. It returns true without
        /// checking readings when GetIsVisualTestItemPass reports false. Otherwise every reading
        /// must pass ValidData, and an empty list fails when reading error is calibrated. Stability
        /// data is required whenever stability is not NotCalibration.
        /// </summary>
        public override bool IsValidData()
        {
            bool result = true;
            int notCalCount = this.TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (this.TestItemStatusList.Count == notCalCount) return false;
            if (!GetIsVisualTestItemPass()) return true;

            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (this.PressureData != null && this.PressureData.Count > 0)
                {
                    foreach (RoundTripAtmosphericPressureSensorSetPointData spData in this.PressureData)
                    {
                        // ValidData reads tolerances and statuses through the back-reference, so
                        // the reference is restored before each check.
                        spData.TestData = this;
                        if (spData.ValidData() == false)
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }

            if (this.TestItemOfStability != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
            {
                result = result && IsValidStabilityData();
            }

            return result;
        }

        /// <summary>
        /// 数据赋值，当赋值完成后，设置压力点(公称压力）成员的值四舍五入后的字符串（因为我界面中需要Binding）
        /// </summary>
        public override void AssignmentData() // 设置压力点(公称压力）成员的值四舍五入后的字符串（因为我界面中需要Binding）
        {
            if (SetPointResult == null) return;

            foreach (AtmosphericPressureSensorSetPointFinalResult item in this.SetPointResult)
            {
                item.LatestCycleAverageReadingError = Double.NaN;
                Double dValue = Double.NaN;
                if (Double.TryParse(item.LatestCycleAverageReadingErrorString, out dValue))
                {
                    item.LatestCycleAverageReadingErrorString = DecimalDigitsRound.Round(item.LatestCycleAverageReadingErrorString, UUTDecimalDigits);
                    item.LatestCycleAverageReadingError = dValue;
                }
            }


            foreach (AtmosphericPressureSensorSetPointFinalResult item in this.SetPointResult)
            {
                foreach (RoundTripAtmosphericPressureSensorSetPointData spData in item.SetPointDataList)
                {
                    spData.AssignmentData();
                }
            }
        }

        /// <summary>
        /// Handles only final-result items; other set-point types are ignored. Reference texts
        /// round to ReferenceDecimalDigits. UUT texts round to UUTDecimalDigits for pressure output
        /// and to UUTEMFDecimalDigits otherwise. Each number keeps the unrounded parsed value, and
        /// only the displayed text is rounded.
        /// </summary>
        public override void AssignmentData(SetPointDataBase _spData)
        {
            if (_spData is AtmosphericPressureSensorSetPointFinalResult)
            {
                AtmosphericPressureSensorSetPointFinalResult spData = _spData as AtmosphericPressureSensorSetPointFinalResult;
                var current = this.UUTInfo as AtmosphericPressureSensorInfo;

                int decimalDigitsTemp = 0;
                if (current.OutputSignal.Type == SignalType.Pressure)
                    decimalDigitsTemp = this.UUTDecimalDigits;
                else
                    decimalDigitsTemp = this.UUTEMFDecimalDigits;

                Double dValue = Double.NaN;
                if (Double.TryParse(spData.LatestCycleAverageReadingErrorString, out dValue))
                {
                    spData.LatestCycleAverageReadingErrorString = DecimalDigitsRound.Round(spData.LatestCycleAverageReadingErrorString, UUTDecimalDigits);
                    spData.LatestCycleAverageReadingError = dValue;
                }

                foreach (RoundTripAtmosphericPressureSensorSetPointData item in spData.SetPointDataList)
                {
                    #region 标准值
                    if (Double.TryParse(item.AscRefValueString, out dValue))
                    {
                        item.AscRefValueString = DecimalDigitsRound.Round(item.AscRefValueString, ReferenceDecimalDigits);
                        item.AscRefValue = dValue;
                    }

                    if (Double.TryParse(item.DescRefValueString, out dValue))
                    {
                        item.DescRefValueString = DecimalDigitsRound.Round(item.DescRefValueString, ReferenceDecimalDigits);
                        item.DescRefValue = dValue;
                    }

                    #endregion
                    #region 被校准器读数
                    if (Double.TryParse(item.AscUUTValueString, out dValue))
                    {
                        item.AscUUTValueString = DecimalDigitsRound.Round(item.AscUUTValueString, decimalDigitsTemp);
                        item.AscUUTValue = dValue;
                    }
                    if (Double.TryParse(item.DescUUTValueString, out dValue))
                    {
                        item.DescUUTValueString = DecimalDigitsRound.Round(item.DescUUTValueString, decimalDigitsTemp);
                        item.DescUUTValue = dValue;
                    }
                    #endregion
                }

            }
        }

        /// <summary>
        /// Evaluates readings only when PressureData is non-empty and every reading is valid.
        /// Otherwise the statuses go back to InCalibration, the messages show "/", and an empty
        /// string is returned. Hysteresis is left at NotCalibration if it was disabled.
        /// </summary>
        public string CalculateAllSetpoints()
        {
            StringBuilder tmpBuilder = new StringBuilder();

            bool result = PressureData.Count > 0 && PressureData.All(spData => spData.ValidData());

            if (result)
            {
                tmpBuilder = CalculateAllSetpointsError();
            }
            else
            {
                // 无校准测量数据
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                this.ReadingErrorResultMessage = this.HysteresisErrorResultMessage = "/";
            }

            return tmpBuilder.ToString();
        }

        /// <summary>
        /// 校准点误差计算
        /// </summary>
        public StringBuilder CalculateAllSetpointsError()
        {
            CalculateToleranceOfPressureData();

            StringBuilder tmpBuilder = new StringBuilder();

            foreach (AtmosphericPressureSensorSetPointFinalResult item in SetPointResult)
            {
                item.ClearResultData();
            }

            //循环计算每个校准点误差，判断是否合格
            foreach (AtmosphericPressureSensorSetPointFinalResult item in SetPointResult)
            {
                item.Calculate();
                // Passed is read as a nullable bool's Value; each result's Calculate is expected
                // to have set it.
                item.CalibrationState = item.Passed.Value
                    ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS")
                    : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");

                // Reference accuracy is evaluated per point against the reading tolerance in the
                // UUT range unit.
                CalcReferenceAccuracy(item, (this.UUTInfo as PressureGaugeInfo).Range.Unit, item.SetPoint, this.ToleranceOfReading);
            }

            Profile.RoundSetPoint(this.SetPointResult.Select(t => t.CalibrationPoint), this);

            bool hasValue = false;
            // Keeps the signed value with the largest magnitude across points. hasValue tells
            // whether any point supplied a real value, and only then is the plus/minus symbol
            // handler switched back on and applied.
            this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(spData => spData.MaxReadingError).ToList(), ref hasValue);
            if (hasValue)
            {
                MaxReadingErrorSymbolHandler.IsAvailable = true;
                MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
            }

            bool bPassAll = PressureData.All(spData => spData.IsReadingPass);

            if (bPassAll)
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;
                tmpBuilder.AppendLine(String.Format(@"{0} : {1}——{2} : {3}    ; {4} : {5}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR"), GetCalItemSettingTxt(this.TestItemOfReadingErrorWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), ToleranceOfReadingStr, LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR"), MaxReadingErrorStr));
            }

            // Hysteresis is summarized only while enabled, and its message uses the hysteresis
            // tolerance text.
            if (this.TestItemOfHysteresisError != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(spData => spData.MaxHysteresisError).ToList());
                // 当校准点滞后误差计算完成后，再判断HysteresisError 是否通过
                bPassAll = PressureData.All(spData => spData.IsHysteresisPass);

                if (bPassAll)
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else // 设置显示不合格的信息
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;

                    tmpBuilder.AppendLine(String.Format(@"{0} : {1}——{2} : {3}    ; {4} : {5}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR"), GetCalItemSettingTxt(this.TestItemOfHysteresisErrorWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), ToleranceOfHysteresisErrorStr, LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR"), MaxHysteresisErrorStr));
                }
            }

            // These flag setters each call SetIsCalibrationDataPass, so the combined status
            // refreshes. A NaN maximum leaves its flag unchanged.
            if (!Double.IsNaN(MaxReadingError)) IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            if (!Double.IsNaN(MaxHysteresisError)) IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;

            return tmpBuilder;
        }

        /// <summary>
        /// 应用数值符号的设置处理
        /// 当设置中的显示选项改变或设置中包含的选项改变时，需要执行一下方法，重算以反应数值的设置
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            if (this.MaxReadingErrorSymbolHandler.CanProcess())
            {
                this.MaxReadingErrorSymbolHandler.Process();
            }
        }

        /// <summary>
        /// 完成整个试验后，判断是否合格
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            StringBuilder tmpBuilder = new StringBuilder();
            this.MaxReadingError = this.MaxHysteresisError = Double.NaN;
            this.ToleranceOfReading = this.ToleranceOfHysteresisError = Double.NaN;

            CalculateToleranceOfPressureData();

            if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // 进行完整性检查
                if (this.DoAppearanceCheck() == false)
                {
                    // The appearance failure line adds the item's AdditionalNote after the
                    // formatted setting text.
                    tmpBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_APPEARANCEANDIDENTIFY_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + this.TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfReadingError != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
            {
                tmpBuilder.Append(this.CalculateAllSetpoints());
            }

            if (this.TestItemOfStability != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateStabilityData(tmpBuilder);
            }
            else
            {
                if (this.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                    this.StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                else
                    this.StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
            }

            NoPassContent = tmpBuilder.ToString();

            bool bResult = this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);

            if (bResult)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return bResult;
        }

        public override bool GetIsDataCalcPass()
        {
            // Counts as passing unless reading or hysteresis holds a status other than Pass,
            // NotCalibration or InCalibration, such as UnPass. Results still in progress do not
            // fail here.
            bool IsTestOrg = new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfHysteresisError }.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);

            return IsTestOrg;
        }

        /// <summary>
        /// 给稳定性数据赋值，如果给的数据都是有效的数据，则返回TRUE即正确，否则返回FALSE
        /// 该方法是给界面数据绑定用的，当界面数据绑定完成后，执行该方法后继续判断数据是否有效的，如非有效，则需要看是否是NaN
        /// </summary>
        /// <returns></returns>
        public bool AssignmentStabilityLatestCycleData()
        {
            bool res = true;

            foreach (AtmosphericPressureSensorSetPointFinalResult item in SetPointResult)
            {
                item.LatestCycleAverageReadingError = Double.NaN;
                Double dValue = Double.NaN;
                if (Double.TryParse(item.LatestCycleAverageReadingErrorString, out dValue))
                {
                    item.LatestCycleAverageReadingErrorString = DecimalDigitsRound.Round(item.LatestCycleAverageReadingErrorString, UUTDecimalDigits);
                    item.LatestCycleAverageReadingError = dValue;
                }
                else
                {
                    res = false;
                }
            }

            return res;
        }


        /// <summary>
        /// 完成所有校准点后，设置是否通过
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool bResult = false;
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    bResult = true;
                    break;
                }
            }

            this.TestResult = bResult == true ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

            return TestResult;
        }

        /// <summary>
        /// Returns the failure text from the last Calculate, or empty after Clear.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Restores the TestData back-reference on every result and on each of its readings. The
        /// validation and tolerance methods reach this record through that reference.
        /// </summary>
        public override void DataMapping()
        {
            if (SetPointResult != null)
            {
                foreach (AtmosphericPressureSensorSetPointFinalResult adcSSData in this.SetPointResult)
                {
                    adcSSData.TestData = this;
                    foreach (RoundTripAtmosphericPressureSensorSetPointData sspData in adcSSData.SetPointDataList) sspData.TestData = this;
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Despite the name, this returns the span of the UUT pressure range, for example 110 - 50
        /// = 60. It is NaN when the UUT is not an atmospheric pressure sensor, which turns the
        /// percent texts into NaN-based values.
        /// </summary>
        private double GetOutputRange()
        {
            var current = UUTInfo as AtmosphericPressureSensorInfo;
            double outputRange = Double.NaN;
            if (current != null)
            {
                outputRange = Math.Abs(current.Range.Up.P - current.Range.Down.P);
            }
            return outputRange;
        }
        #endregion
        #region Validation
        /// <summary>
        /// 计算单个压力点误差
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var info = (this.UUTInfo as AtmosphericPressureSensorInfo);
            if (info.Accuracy.Type == AccuracyType.FixedValue)
            {
                return Math.Round(Math.Abs(info.Accuracy.FSPercent), 8);
            }
            else
            {
                Pressure tol = new Pressure(info.Accuracy.FSPercent * 10, PressureUnit.HPa.ToString());
                return Math.Round(Pressure.ConvertTo(tol, info.Range.Unit).P, 8);
            }
        }

        /// <summary>
        /// 初始化一个检定点中的单个循环的数据
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Initialize all result datas
            RoundTripAtmosphericPressureSensorSetPointData currentData = spData as RoundTripAtmosphericPressureSensorSetPointData;
            // Clears validity and pass state and sets every reference, reading, error and
            // tolerance value to NaN, so the reading counts as unmeasured.
            currentData.IsValidData = currentData.Passed = null;
            currentData.AscRefEMF = currentData.DescRefEMF = currentData.AscRefValue = currentData.DescRefValue = currentData.AscUUTValue = currentData.DescUUTValue
                = currentData.ReadingError = currentData.HysteresisError = currentData.ToleranceOfReading = currentData.ToleranceOfHysteresisError = Double.NaN;

            currentData.ToleranceOfReadingString = String.Empty;
        }

        /// <summary>
        /// 判断单个压力点设置的值是否正确，判断逻辑为判断参考压力，被校准压力，压力点值是否有为NaN的情况
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // While reading error is not calibrated, every reading counts as valid. Otherwise the
            // set point and the rising reference and UUT values must be non-NaN. The falling pair
            // is also required when hysteresis is enabled.
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;

            RoundTripAtmosphericPressureSensorSetPointData pData = spData as RoundTripAtmosphericPressureSensorSetPointData;

            // 判断试验点，升压的被检压力值、参考压力值和参考标准器、被检压力传感器的表头误差未计算
            List<double> values = new List<double>();
            values.Add(pData.CalibrationPoint.SetPoint);
            values.Add(pData.AscRefValue);
            values.Add(pData.AscUUTValue);
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                values.Add(pData.DescRefValue);
                values.Add(pData.DescUUTValue);
            }

            return !PressureDataCalculator.ContainNaN(values);
        }

        /// <summary>
        /// 计算单个压力点误差
        /// </summary>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            RoundTripAtmosphericPressureSensorSetPointData pData = spData as RoundTripAtmosphericPressureSensorSetPointData;

            pData.ToleranceOfReading = spData.GetTolerance();
            pData.ToleranceOfReadingString = @"±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(pData.ToleranceOfReading, this.UUTDecimalDigits);

            var current = this.UUTInfo as AtmosphericPressureSensorInfo;

            double outputRange = current.OutputSignal.URV - current.OutputSignal.LRV;
            double accuracy = current.Accuracy.FSPercent;
            if (current.IsElectricSignalData && current.ServiceCondition == ServiceConditionType.FirstCalibration)
            {
                pData.ToleranceOfHysteresisError = Math.Abs(pData.ToleranceOfReading);
            }
            else
            {
                pData.ToleranceOfHysteresisError = Math.Abs(pData.ToleranceOfReading);
            }

            pData.NominalValue = current.PressureToEMF(pData.CalibrationPoint.SetPoint);
            pData.AscUUTActualValue = current.EMFToPressure(pData.AscUUTValue);
            pData.DescUUTActualValue = current.EMFToPressure(pData.DescUUTValue);


            List<bool> pass = new List<bool>();

            // With DataSpread, both directions compare against the nominal set point instead of
            // the measured references.
            bool isReferenceSpread = this.CalculationMethod == CalculationMethod.DataSpread;

            double refValueDown = isReferenceSpread ? pData.CalibrationPoint.SetPoint : pData.AscRefValue;
            double refValueUp = isReferenceSpread ? pData.CalibrationPoint.SetPoint : pData.DescRefValue;

            var projuctionProfile = this.Profile as PressureCalibrationProfile;
            if (projuctionProfile.IsEnableAltitudeCorrection == false)
            {
                pData.AltitudeCorrection = 0.0d.RoundDouble(this.UUTDecimalDigits);
            }
            else
            {
                // Altitude correction uses the mean of the two references in the UUT range unit,
                // so it adds the same offset to both directions.
                pData.AltitudeCorrection = projuctionProfile.CalAltitudeDiffCorrectionValue((refValueDown + refValueUp) / 2, ((PressureGaugeInfo)UUTInfo).Range.Unit.Name).RoundDouble(this.UUTDecimalDigits);
            }
            pData.AltitudeCorrectionString = DecimalDigitsRound.Round(pData.AltitudeCorrection, this.UUTDecimalDigits);

            double actualRefValueDown = refValueDown;
            double actualRefValueUp = refValueUp;

            // Runs the reading's own text-to-number step before the error maths, so freshly typed
            // values are included.
            pData.AssignmentData();

            // 凡是参与计算的数据，都要保留小数点后和自己影响的数据一样的小数位数
            
            actualRefValueDown = actualRefValueDown.RoundDouble(this.UUTDecimalDigits);
            actualRefValueUp = actualRefValueUp.RoundDouble(this.UUTDecimalDigits);

            // 误差计算（数据会直接Binding, 因此需要保持小数点后的数据位数）
            pData.AscReadingError = (pData.AscUUTActualValue - actualRefValueDown).RoundDouble(this.UUTDecimalDigits) + pData.AltitudeCorrection;
            pData.AscUUTCorrectionValue = (pData.AscUUTActualValue - actualRefValueDown + pData.SetPoint).RoundDouble(this.UUTDecimalDigits);
            pData.DescReadingError = (pData.DescUUTActualValue - actualRefValueUp).RoundDouble(this.UUTDecimalDigits) + pData.AltitudeCorrection;
            pData.DescUUTCorrectionValue = (pData.DescUUTActualValue - actualRefValueUp + pData.SetPoint).RoundDouble(this.UUTDecimalDigits);

            // The reading error is whichever direction's error has the larger magnitude, with its
            // sign kept.
            pData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { pData.AscReadingError, pData.DescReadingError });

            pass.Add(Math.Abs(pData.ReadingError) <= pData.ToleranceOfReading);

            // 当试验点包含迟滞误差时
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis removes any shift between the two references from the UUT difference.
                // For example, |101.35 − 101.38 − (101.30 − 101.31)| = 0.02.
                pData.HysteresisError = (Math.Abs(pData.AscUUTActualValue - pData.DescUUTActualValue - (actualRefValueDown - actualRefValueUp))).RoundDouble(this.UUTDecimalDigits);
                pass.Add(pData.HysteresisError <= pData.ToleranceOfHysteresisError);
            }

            // Passed is cleared before validation, so incomplete data leaves it null rather than
            // with an old result.
            pData.Passed = null;
            if (ValidSingleSetPoint(spData) == false) return false;
            pData.Passed = pass.All(b => b == true);

            return (bool)pData.Passed;
        }

        #endregion

        private bool _IsReadingErrorPass = true;
        /// <summary>
        /// Summary flag set by CalculateAllSetpointsError. Each assignment recomputes the combined
        /// calibration-data status.
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set 
            { 
                SetPropertyValue(ref _IsReadingErrorPass, value, () => IsReadingErrorPass); 
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsStabilityErrorPass = true;
        /// <summary>
        /// Set by CalculateStabilityData and also triggers the combined-status refresh.
        /// </summary>
        public bool IsStabilityErrorPass
        {
            get { return _IsStabilityErrorPass; }
            set
            {
                SetPropertyValue(ref _IsStabilityErrorPass, value, () => IsStabilityErrorPass);
                SetIsCalibrationDataPass();
            }
        }
        private bool _IsHysteresisErrorPass = true;
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, () => IsHysteresisErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        private bool _isCalibrationDataPass = true;
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPass, value, () => IsCalibrationDataPass);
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
        /// While IsValidData holds, the data status is Pass only if both the hysteresis and reading
        /// flags are true, and UnPass otherwise. Invalid data shows InCalibration, and
        /// IsCalibrationDataPass keeps its last value.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            if (IsValidData())
            {
                this.IsCalibrationDataPass = (this.IsHysteresisErrorPass && this.IsReadingErrorPass);
                if (this.IsCalibrationDataPass)
                    this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }



        /// <summary>
        /// Builds chart points: first the rising pass in sequence order 1..point count, using each
        /// point's rising average error. Symmetric and RoundTrip profiles then add a falling pass
        /// in reverse order using the falling average. The percent is relative to the range span.
        /// Stroke marks direction, and on a symmetric profile negative set points in the first pass
        /// count as Down.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(JJG001_2015_TestData testData)
        {
            ObservableCollection<ChartPoint> chartPoints = new ObservableCollection<ChartPoint>();

            var current = testData.UUTInfo as PressureGaugeInfo;
            double outputRange = Math.Abs(current.Range.Up.P - current.Range.Down.P);

            if (testData != null && testData.SetPointResult != null)
            {
                for (int i = 1; i <= testData.Profile.Points.Count; i++)
                {
                    var items = testData.SetPointResult.Where(t => t.SequenceNumber == i).ToList();
                    if (items != null && items.Count > 0)
                    {
                        var chartPoint = new ChartPoint();
                        chartPoint.SetPoint = items[0].CalibrationPoint.SetPoint;
                        chartPoint.Error = PressureDataCalculator.GetAbsMaxValue(items.Select(pData => pData.AscAverageReadingError).ToList());
                        chartPoint.ErrorPercent = chartPoint.Error / Math.Abs(outputRange) * 100;
                        chartPoint.Tolerance = testData.ToleranceOfReading;
                        chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                        chartPoint.Stroke = (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && chartPoint.SetPoint < 0) ? Stroke.Down : Stroke.Up;
                        chartPoints.Add(chartPoint);
                    }
                }

                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric
                    || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                {
                    //倒序后半部分校准点的数据
                    for (int i = testData.SetPointResult.Count; i > 0; i--)
                    {
                        var items = testData.SetPointResult.Where(t => t.SequenceNumber == i).ToList();
                        if (items != null && items.Count > 0)
                        {
                            var chartPoint = new ChartPoint();
                            chartPoint.SetPoint = items[0].CalibrationPoint.SetPoint;
                            chartPoint.Error = PressureDataCalculator.GetAbsMaxValue(items.Select(pData => pData.DescAverageReadingError).ToList());
                            chartPoint.ErrorPercent = chartPoint.Error / Math.Abs(outputRange) * 100;
                            chartPoint.Tolerance = testData.ToleranceOfReading;
                            chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                            chartPoint.Stroke = (chartPoint.SetPoint >= 0) ? Stroke.Down : Stroke.Up;
                            chartPoints.Add(chartPoint);
                        }
                    }
                }
            }

            return chartPoints;
        }


        #region Calculate Uncertantity

        /// <summary>
        /// 获取校准项目的重复性数据，这里获取的数据中申明的单位将会是测量单位，并且System2-->标准值;System3-->被校准器读数
        /// </summary>
        /// <param name="setpoint">指定的设定点</param>
        /// <param name="setpointUnit">设定点的单位，当为NULL时，将不会返回设定点的值</param>
        /// <param name="uncertaintyUnit">测量单位</param>
        /// <returns>重复性的数据组</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            AtmosphericPressureSensorSetPointFinalResult pData
 = SetPointResult.Where(t => t.SetPoint == setpoint).FirstOrDefault();
            if (pData == null)
            {
                pData = SetPointResult.FirstOrDefault();
            }

            Unit u = Unit.GetUnit(uncertaintyUnit);
            var currentUUT = this.UUTInfo as PressureGaugeInfo;
            string uutUnit = currentUUT.Range.Unit.ToString();

            int count = this.Profile.Cycles * 2;

            var data = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, count, this.UUTEMFDecimalDigits);
            data.Datas = new ObservableCollection<SetPointDataValue>();

            TypeAComponentDataSource src = TypeAComponentDataSource.Parse(dataSourceTypeID);

            foreach (RoundTripAtmosphericPressureSensorSetPointData rtSpData in pData.SetPointDataList)
            {
                if (src == TypeAComponentDataSource.FromData)
                {
                    data.Datas.Add(new SetPointDataValue() { DecimalDigits = this.UUTEMFDecimalDigits, Value = rtSpData.AscUUTValue });
                    data.Datas.Add(new SetPointDataValue() { DecimalDigits = this.UUTEMFDecimalDigits, Value = rtSpData.DescUUTValue });
                }
                else if (src == TypeAComponentDataSource.FromRefData)
                {
                    data.Datas.Add(new SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = rtSpData.AscRefValue });
                    data.Datas.Add(new SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = rtSpData.DescRefValue });
                }
            }


            result.Add(data);

            return result;
        }

        /// <summary>
        /// 重载用以获取指定设定点的计算模型
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <param name="setpoint"></param>
        /// <returns></returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            return SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        /// <summary>
        /// Requires a parsable UUT range; without one nothing is changed. Evaluation results are
        /// matched to points by exact set point. Pressure-unit uncertainties are converted to the
        /// UUT range unit; others keep their own unit. The largest expanded uncertainty across
        /// points is then copied to the UUT info.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange uutRange = null;
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out uutRange)) return;

            var refSpDatas = this.SetPointResult;

            if (uRecord != null)
            {
                #region Single Set Point Result

                foreach (var item in refSpDatas)
                {
                    SetPointEvaluationData setPointResult = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (setPointResult != null)
                    {
                        //获取设定点的不确定度(将从UncertaintyEvaluationRecord中取出数据添加到设定点中）
                        if (PressureUnit.Parse(setPointResult.UncertaintyUnit) != Unit.Empty)
                        {
                            Pressure p = new Pressure(setPointResult.ExpandedUncertainty, setPointResult.UncertaintyUnit);
                            item.Uncertainty = new Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty(Pressure.ConvertTo(p, uutRange.Unit), setPointResult.InclusionFactor, "");
                            item.Uncertainty.UncertaintyValue = setPointResult.StandardUncertainty;
                        }
                        else
                        {
                            PhysicalQuantity p = new PhysicalQuantity(setPointResult.ExpandedUncertainty, setPointResult.UncertaintyUnit);
                            item.Uncertainty = new Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty(p, setPointResult.InclusionFactor, "");
                        }

                        //保存设定点所使用的计算模型ID
                        item.UncertaintyModelID = setPointResult.EvaluationModel.ID;

                        SingleComponentDataBase dut = null;
                        //添加一个设定点中被校准表示值重复性的值（从下一级Type A中生成的数据获取）
                        foreach (var com in setPointResult.ComponentDatas)
                        {
                            // Takes the first Type A component found, in component order, as the
                            // DUT repeatability. Its text is rounded to one digit more than the
                            // EMF digits.
                            dut = FindTypeA(com);
                            if (dut != null)
                            {
                                break;
                            }
                        }

                        if (dut != null)
                        {
                            item.DUTRepeatability = dut.Result;
                            item.DUTRepeatabilityString = DecimalDigitsRound.Round(dut.Result, this.UUTEMFDecimalDigits + 1);
                        }
                    }
                }
                #endregion

                var setPointResultWithU = refSpDatas.Where(p => p.Uncertainty != null);
                var cp = setPointResultWithU?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                if (cp != null)
                {
                    this.UUTInfo.Uncertainty = cp.UncertaintyString;
                    this.UUTInfo.EUncertainty = cp.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// Depth-first search for a Type A component. A compound is searched through its sub-items
        /// in order, and the first direct Type A or nested match wins. A non-compound is returned
        /// only if it is itself Type A; otherwise the result is null.
        /// </summary>
        private SingleComponentDataBase FindTypeA(SingleComponentDataBase component)
        {
            if (component.Component.IsTypeCompound())
            {
                TypeCompoundEvaluationData cData = component as TypeCompoundEvaluationData;
                foreach (var temp in cData.SubDatas)
                {
                    if (temp.Component.IsTypeA())
                        return temp;
                    else if (temp.Component.IsTypeCompound())
                    {
                        SingleComponentDataBase result = FindTypeA(temp);
                        if (result != null)
                            return result;
                    }
                }
            }
            else
            {
                if (component.Component.IsTypeA())
                    return component;
            }
            return null;
        }

        /// <summary>
        /// Exposes each final result as a set-point item for uncertainty evaluation, or null when
        /// SetPointResult is null.
        /// </summary>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return this.SetPointResult?.Select(t => (SetPointDataBase)t).ToList();
        }

        /// <summary>
        /// Assigns the given uncertainties to the matching results, skipping keys of other types.
        /// It then copies the largest uncertainty to the UUT info. An empty or null dictionary
        /// changes nothing.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (SetPointDataBase p in udics.Keys)
                {
                    var item = p as AtmosphericPressureSensorSetPointFinalResult;
                    if (item != null)
                    {
                        item.Uncertainty = udics[item];
                    }
                }
                var setPointResultWithU = this.SetPointResult?.Where(t => t.Uncertainty != null);
                var pointUncertainty = setPointResultWithU?.Select(t => t.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();

                if (pointUncertainty != null)
                {
                    this.UUTInfo.Uncertainty = pointUncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = pointUncertainty.EUncertaintyString;
                }
            }
        }

        #endregion

        #region History Error
        /// <summary>
        /// History errors come from the per-point final results, not from the individual cycle
        /// readings.
        /// </summary>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            return GetHistoricalErrorDataInternal(record, this.SetPointResult);
        }

        /// <summary>
        /// Adds indicator and hysteresis error only when IsCalibration accepts their current
        /// statuses.
        /// </summary>
        protected override List<TestItemType> GetTestItemType()
        {
            var list = base.GetTestItemType();
            if (IsCalibration(this.TestItemOfReadingError))
                list.Add(TestItemType.IndicatorError);

            if (IsCalibration(this.TestItemOfHysteresisError))
                list.Add(TestItemType.HysteresisError);
            return list;
        }

        /// <summary>
        /// Uses the point's maximum reading error and its percent form. Non-matching types fall
        /// back to NaN.
        /// </summary>
        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            var data = dataBase as AtmosphericPressureSensorSetPointFinalResult;
            if (data != null)
                return new ErrorResult(data.MaxReadingError, data.MaxReadingErrorPercent);
            return Double.NaN;
        }

        /// <summary>
        /// Same as the indicator case, but with the point's maximum hysteresis error.
        /// </summary>
        protected override ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            var data = dataBase as AtmosphericPressureSensorSetPointFinalResult;
            if (data != null)
                return new ErrorResult(data.MaxHysteresisError, data.MaxHysteresisErrorPercent);
            return Double.NaN;
        }
        #endregion
    }
}
