/*
 * Keeps the verification data for one digital barometer and turns it into pass or fail results for
 * five items: appearance, function, reading error, hysteresis and stability. Initialize clears old
 * values, sets the decimal digits and, through InitilizeProfile, builds one
 * DigitalBarometerSetPointFinalResult per profile point, each holding one round-trip reading row
 * per cycle. Calculate must run CalculateTolerance first, because every later comparison reads the
 * tolerances it sets. It then evaluates each item whose status is not NotCalibration, collects a
 * text line for each failure in NoPassContent, and lets IsPass derive the overall result from the
 * five statuses. Other methods bring in uncertainty evaluation results per set point and supply
 * chart points and repeatability values taken from the same SetPointResult rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;

using Cal2.Util;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2Chart.Helper;
using System.Windows.Data;
using System.Text;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 数字式大气压力计检定原始数据
    /// </summary>
    [Serializable]
    public class JJG1084_2013_TestData : TestDataBase
    {
        /// <summary>
        /// Initialize returns at once while UUTInfo is null, so this constructor builds set-point
        /// rows only if UUTInfo is already present at that point.
        /// </summary>
        public JJG1084_2013_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor runs first, so Initialize can read UUTInfo and Profile when it
        /// sizes the decimal digits and builds the set-point rows.
        /// </summary>
        public JJG1084_2013_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #region Properties

        #region 检定项

        /// <summary>
        /// 获取所有检定项的状态集合
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // Builds a new list on every read, always in the same order. IsValidData and IsPass
            // both scan it, so any change to its members changes the overall verdict.
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfFunction,
                    TestItemOfReadingError,
                    TestItemOfStability,
                    TestItemOfHysteresisError
                };
            }
        }
        /// <summary>
        /// Only the two visual items are listed here; the reading, hysteresis and stability items
        /// are left out of this subset.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfFunction,
                };
            }

        }

        /// <summary>
        /// Of the three message properties, only StabilityErrorResultMessage is assigned in this
        /// class, from the configured stability status.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        public string HysteresisErrorResultMessage { get; set; }

        public string StabilityErrorResultMessage { get; set; }

        /// <summary>
        /// Passes isNew = false, so a hysteresis or stability status that is already Pass or UnPass
        /// is kept rather than reset to InCalibration.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<TestConfiguration.CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Applies the configured calibration items to the status properties. Reading error is
        /// always checked. Hysteresis needs a "HysteresisError" entry and IsRoundTrip to be true.
        /// Stability needs a "Stability" entry and an accuracy FSPercent of 0.05 or less. For
        /// example, FSPercent 0.02 gives InCalibration, while 0.1 gives NotCalibration with
        /// IsCheckStability false. A configured status other than InCalibration is copied as is.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<TestConfiguration.CalibrationItem> calItemsSetting)
        {
            TestConfiguration.CalibrationItem objCalItem = null;

            // Cast to DigitalBarometerInfo because the stability branch reads
            // uut.Accuracy.FSPercent.
            DigitalBarometerInfo uut = this.UUTInfo as DigitalBarometerInfo;

            #region 粗调节只完善一个状态，第一次拷贝值可能出错，在后面逻辑判断中处理
            // Both visual result items are filled from the same settings collection. Their status
            // reaches TestItemOfAppearanceCheck and TestItemOfFunction through the bindings set up
            // in the getters.
            this.TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            this.TestItemOfFunctionWithCode.Initialize(calItemsSetting);
            #endregion

            #region ReadingError
            // Reading error is not looked up in calItemsSetting; it is always switched on here,
            // whatever the settings say.
            this.IsCheckReadingError = true;
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            #endregion

            #region HysteresisError
            // Entries are matched by their Code string. With no matching entry, objCalItem is null
            // and hysteresis falls to NotCalibration in the else branch.
            objCalItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // A one-way profile (IsRoundTrip false) never checks hysteresis, even when the
            // settings ask for it.
            if (objCalItem != null && IsRoundTrip)
            {
                if (objCalItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckHysteresisError = true;

                    // When an existing record is reopened (isNew false), a final Pass or UnPass is
                    // kept; any other status is set back to InCalibration.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;

                    // Any selected status other than InCalibration (for example NotCalibration) is
                    // taken over directly through Parse of its StatusID.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(objCalItem.SelectedStatus.StatusID);
                }
            }
            else
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region Stability
            objCalItem = calItemsSetting.Where(t => t.Code == "Stability").FirstOrDefault();
            if (objCalItem != null)
            {
                if (objCalItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckStability = true;

                    if (isNew || (TestItemOfStability != CalibrationRecordTestItemStatus.Pass && TestItemOfStability != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // The accuracy gate means stability is evaluated only for instruments with
                        // FSPercent of 0.05 or less; coarser ones are forced to NotCalibration.
                        if (uut.Accuracy.FSPercent <= 0.05)
                            TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                        else
                        {
                            TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;

                            this.IsCheckStability = false;
                        }
                    }
                }
                else
                {
                    this.IsCheckStability = false;
                    // The item is switched off by configuration. The same rule as in Calculate
                    // applies: a first calibration shows the localized first-calibration label,
                    // and any other service condition shows the NotCalibration text.
                    TestItemOfStability = CalibrationRecordTestItemStatus.Parse(objCalItem.SelectedStatus.StatusID);

                    if (UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                    {
                        StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                    }
                    else
                    {
                        StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                    }
                    StabilityErrorResultMessage = TestItemOfStability.ToString();
                }
            }
            else
            {
                // With no "Stability" entry in the settings, stability is neither checked nor
                // counted in the overall verdict.
                this.IsCheckStability = false;
                TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion
        }

        /// <summary>
        /// Resets the items from the profile alone, with no settings collection. A OneWay division
        /// disables hysteresis. Any other division, including a null or non-pressure profile, turns
        /// on round-trip and hysteresis. Stability and both visual checks are always switched off.
        /// </summary>
        public void InitialCalibrationItems()
        {
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            this.IsCheckReadingError = true;
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            if (profile != null && profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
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

            this.TestItemOfAppearanceCheckWithCode.IsCheck = false;
            this.TestItemOfFunctionWithCode.IsCheck = false;
        }

        /// <summary>
        /// Takes over only the two visual result objects, and only from another instance of this
        /// type; other types and null are ignored. Going through the setters re-attaches the
        /// reverse bindings, so the imported status flows into this instance's status properties.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                JJG1084_2013_TestData data = testdata as JJG1084_2013_TestData;
                if (data != null)
                {
                    this.TestItemOfAppearanceCheckWithCode = data.TestItemOfAppearanceCheckWithCode;
                    this.TestItemOfFunctionWithCode = data.TestItemOfFunctionWithCode;
                }
            }
        }

        #endregion
        #region 外观检查

        /// <summary>
        /// 获取或设置表面质量验收
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { this.SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true); }
        }
        /// <summary>
        /// Appearance defaults to Pass, so a record that never touches this item does not fail on
        /// it.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 获取或设置包含说明的表面质量验收
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Created lazily on the first read and cached in the field. IsPass is seeded from
                // the current status, and TestItemStatusBinding links the object's status to
                // TestItemOfAppearanceCheck.
                return _TestItemOfAppearanceCheckWithCode ?? (_TestItemOfAppearanceCheckWithCode =
                    new TestResultItemWithBool("AppearanceCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck)
                    }
                    .TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // The reverse binding is attached only when SetPropertyValue reports that the
                // value was taken, so assigning the same object again adds no second binding.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
            }
        }
        TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;

        /// <summary>
        /// 进行外观检查
        /// </summary>
        /// <returns></returns>
        public bool DoAppearanceCheck()
        {
            // A skipped item counts as passed and its status is not overwritten.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            // Copies the status entered on the result item into the item status, which IsPass and
            // TestItemStatusList read later.
            TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        #endregion
        #region 功能检查

        /// <summary>
        /// 获取或设置功能性检查
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfFunction
        {
            get { return _TestItemOfFunction; }
            set { this.SetPropertyValue(ref _TestItemOfFunction, value, "TestItemOfFunction", true); }
        }
        /// <summary>
        /// Function defaults to Pass, the same as appearance.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfFunction = CalibrationRecordTestItemStatus.Pass;

        public TestResultItemWithBool TestItemOfFunctionWithCode
        {
            get
            {
                // Built lazily in the same way as the appearance item, but linked to
                // TestItemOfFunction under the code "FunctionCheck".
                return _TestItemOfFunctionWithCode ?? (_TestItemOfFunctionWithCode =
                    new TestResultItemWithBool("FunctionCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfFunction)
                    }
                    .TestItemStatusBinding(() => TestItemOfFunction) as TestResultItemWithBool);
            }
            set
            {
                // As with appearance, the reverse binding is added only when the new object is
                // actually stored.
                if (SetPropertyValue(ref _TestItemOfFunctionWithCode, value, () => TestItemOfFunctionWithCode))
                    value.TestItemStatusReverseBinding(() => TestItemOfFunction);
            }
        }
        TestResultItemWithBool _TestItemOfFunctionWithCode;
        /// <summary>
        /// 进行功能检查
        /// </summary>
        /// <returns></returns>
        public bool DoFunction()
        {
            // Returns true without touching the status when function is not calibrated; otherwise
            // it copies the entered status and returns whether it is Pass.
            if (TestItemOfFunction == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            TestItemOfFunction = TestItemOfFunctionWithCode.TestItemStatus;
            return TestItemOfFunctionWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        #endregion
        #region 压力稳定性

        /// <summary>
        /// 获取或设置是否需要验证压力稳定性
        /// </summary>
        public bool IsCheckStability
        {
            get { return _IsCheckStability; }
            set { this.SetPropertyValue(ref _IsCheckStability, value, "IsCheckStability"); }
        }
        /// <summary>
        /// Stays false until InitialCalibrationItems turns stability on. It is turned on only when
        /// the setting is InCalibration and the accuracy gate allows it.
        /// </summary>
        bool _IsCheckStability = false;

        /// <summary>
        /// 获取或设置压力稳定性检查
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { this.SetPropertyValue(ref _TestItemOfStability, value, "TestItemOfStability", true); }
        }
        /// <summary>
        /// Starts at InCalibration. If nothing changes it (no evaluation and no configuration),
        /// IsPass treats the record as UnPass.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 获取或设置包含说明的压力稳定性检查
        /// </summary>
        public TestResultItemWithBool TestItemOfStabilityWithCode
        {
            get
            {
                // A new snapshot on every read. Setting its status does not flow back; it is used
                // only to build text for the failure message.
                return new TestResultItemWithBool("Stability") { TestItemStatus = TestItemOfStability };
            }
        }

        /// <summary>
        /// 获取压力稳定性误差
        /// </summary>
        public double MaxStabilityValueError
        {
            // Fills the display string alongside the number: NaN shows "/", and any other value is
            // formatted to UUTDecimalDigits with the range unit. The number is stored straight
            // into the field, so only the string setter goes through SetPropertyValue.
            set
            {
                PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    MaxStabilityValueErrorStr = "/";
                }
                else
                {
                    MaxStabilityValueErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, uut.Range.Unit.ToString());
                }
                _MaxStabilityValueError = value;
            }
            get { return _MaxStabilityValueError; }
        }
        /// <summary>
        /// NaN means no stability result yet; CalculateStabilityData relies on it to seed the
        /// maximum.
        /// </summary>
        double _MaxStabilityValueError = double.NaN;

        /// <summary>
        /// 获取或设置压力
        /// </summary>
        public string MaxStabilityValueErrorStr
        {
            get { return _MaxStabilityValueErrorStr; }
            set { this.SetPropertyValue(ref _MaxStabilityValueErrorStr, value, "MaxStabilityValueErrorStr"); }
        }
        string _MaxStabilityValueErrorStr;

        /// <summary>
        /// 获取或设置压力
        /// </summary>
        public string StabilityFinalValueErrorStr
        {
            // The stability text the record finally shows. It is the formatted maximum after a
            // calculation, "/" for invalid data, or the first-calibration or NotCalibration label
            // when the item is skipped.
            get { return _StabilityFinalValueErrorStr; }
            set { this.SetPropertyValue(ref _StabilityFinalValueErrorStr, value, "StabilityFinalValueErrorStr"); }
        }
        string _StabilityFinalValueErrorStr;

        /// <summary>
        /// 获取或设置稳定性的容差
        /// </summary>
        public double ToleranceOfStability
        {
            // Sets both display strings from one number. The percent is value divided by the range
            // span, times 100, rounded to 2 places. For example, 0.2 over a 800 to 1100 span gives
            // 0.2 / 300 * 100 = 0.0667, shown as "0.07". NaN gives "/" in both strings.
            set
            {
                PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value))
                {
                    ToleranceOfStabilityStr = "/";
                    ToleranceOfStabilityPercentStr = "/";
                }
                else
                {
                    // No "±" sign here, unlike ToleranceOfReadingStr.
                    ToleranceOfStabilityStr = string.Format("{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), uut.Range.Unit.ToString());
                    ToleranceOfStabilityPercentStr = DecimalDigitsRound.Round((value / Math.Abs(uut.Range.Up.P - uut.Range.Down.P) * 100), 2);
                }
                _ToleranceOfStability = value;
            }
            get { return _ToleranceOfStability; }
        }
        double _ToleranceOfStability;

        /// <summary>
        /// 获取或设置容差的字符串形式
        /// </summary>
        public string ToleranceOfStabilityStr
        {
            get { return _ToleranceOfStabilityStr; }
            set { this.SetPropertyValue(ref _ToleranceOfStabilityStr, value, "ToleranceOfStabilityStr"); }
        }
        string _ToleranceOfStabilityStr;

        public string ToleranceOfStabilityPercentStr
        {
            get { return _ToleranceOfStabilityPercentStr; }
            set { this.SetPropertyValue(ref _ToleranceOfStabilityPercentStr, value, "ToleranceOfStabilityPercentStr"); }
        }
        string _ToleranceOfStabilityPercentStr;
        /// <summary>
        /// 清除压力稳定性
        /// </summary>
        public void ClearStabilityData()
        {
            // Clears each row first, then resets the numbers. The NaN assignments set their
            // strings to "/", and the next line overwrites three of those strings with "".
            // ToleranceOfStabilityPercentStr is not in that list, so it stays "/".
            if (this.SetPointResult != null)
            {
                foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
                {
                    sspData.ClearTestData();
                }
            }
            MaxStabilityValueError = ToleranceOfStability = double.NaN;
            MaxStabilityValueErrorStr = ToleranceOfStabilityStr = StabilityFinalValueErrorStr = "";
        }

        /// <summary>
        /// 判断压力稳定性测量数据的有效性
        /// </summary>
        /// <returns>有效性</returns>
        public bool IsValidStabilityData()
        {
            // Invalid when there are no rows. Otherwise every set point must pass both its general
            // check and its stability check; the first failure returns false.
            if (this.SetPointResult == null || this.SetPointResult.Count == 0)
                return false;
            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                if (!sspData.ValidData() || !sspData.ValidStabilityData())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 计算压力稳定性
        /// </summary>
        /// <returns></returns>
        public bool CalculateStabilityData(StringBuilder NoPassContentStringBuilder)
        {
            // The steps run in this order. Invalid data shows "/" and returns false. A skipped or
            // unknown item gets its label and returns true. An FSPercent above 0.05 returns true
            // with no change. Only after these checks is the largest per-point error compared with
            // the tolerance.
            if (!IsValidStabilityData())
            {
                StabilityFinalValueErrorStr = "/";
                return false;
            }
            else
            {
                if (TestItemOfStability == CalibrationRecordTestItemStatus.NotCalibration
                    || TestItemOfStability == CalibrationRecordTestItemStatus.Unknown)
                {
                    //首次检定，稳定性不判定。
                    if (this.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                    {
                        StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                    }
                    else
                    {
                        StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                    }
                    return true;
                }

                DigitalBarometerInfo uut = this.UUTInfo as DigitalBarometerInfo;
                // This gate matches the one in InitialCalibrationItems, so coarse instruments
                // never reach the comparison below.
                if (uut.Accuracy.FSPercent > 0.05)
                    return true;


                // Reset to NaN so that the IsNaN test below lets the first set point seed the
                // maximum.
                MaxStabilityValueError = double.NaN;
                foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
                {
                    // A failed per-point calculation returns false at once and leaves
                    // TestItemOfStability unchanged.
                    if (!sspData.Calculate())
                    {
                        return false;
                    }
                    // Keeps the signed maximum, not the largest magnitude. For point errors 0.05,
                    // -0.3 and 0.12 it keeps 0.12, and only that value is then compared by
                    // magnitude.
                    if (Double.IsNaN(MaxStabilityValueError) || MaxStabilityValueError < sspData.MaxStabilityError)
                        MaxStabilityValueError = sspData.MaxStabilityError;
                }

                // Rounding to 7 decimals first stops floating noise from failing a borderline
                // value. For example, 0.2000000001 becomes 0.2 and passes a 0.2 tolerance.
                if (Math.Abs(Math.Round(MaxStabilityValueError, 7)) <= ToleranceOfStability)
                {
                    TestItemOfStability = CalibrationRecordTestItemStatus.Pass;

                    IsStabilityErrorPass = true;
                }
                else
                {
                    TestItemOfStability = CalibrationRecordTestItemStatus.UnPass;

                    IsStabilityErrorPass = false;

                    // Ends with an explicit "\r\n" where the reading and hysteresis items use
                    // AppendLine.
                    NoPassContentStringBuilder.Append(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}\r\n",
                      LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABILITY"),
                      GetCalItemSettingTxt(TestItemOfStabilityWithCode, true),
                      LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                      ToleranceOfStabilityStr,
                      LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                      MaxStabilityValueErrorStr));
                }
                // The formatted maximum replaces the final text only when it is not empty.
                if (!string.IsNullOrEmpty(MaxStabilityValueErrorStr))
                    this.StabilityFinalValueErrorStr = MaxStabilityValueErrorStr;
                return true;
            }
        }

        /// <summary>
        /// 用上次检定数据初始化各测量点的上次平均示值误差
        /// </summary>
        public void InitialCalibrationDataLastTime(JJG1084_2013_TestData testdata)
        {
            // Nothing happens without previous data. Points are matched by exact equality of
            // CalibrationPoint.SetPoint; a point with no match keeps its current last-cycle
            // values.
            if (testdata == null || testdata.SetPointResult == null)
                return;
            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                if (sspData == null)
                    continue;
                DigitalBarometerSetPointFinalResult tempItem = testdata.SetPointResult.Where(t => t.CalibrationPoint.SetPoint == sspData.CalibrationPoint.SetPoint).FirstOrDefault();
                if (tempItem != null)
                {
                    // Both the number and its text are taken from the earlier record, so the two
                    // stay consistent without parsing.
                    sspData.LatestCycleAverageReadingError = tempItem.AverageReadingError;
                    sspData.LatestCycleAverageReadingErrorString = tempItem.AverageReadingErrorString;
                }
            }
        }
        #endregion
        #region 测量误差

        /// <summary>
        /// 获取或设置是否往返
        /// </summary>
        public bool IsRoundTrip
        {
            get { return _IsRoundTrip; }
            set { this.SetPropertyValue(ref _IsRoundTrip, value, () => IsRoundTrip); }
        }
        /// <summary>
        /// Defaults to round-trip. InitialCalibrationItems() and InitilizeProfile switch it off for
        /// one-way or non-symmetric ISO17025 profiles.
        /// </summary>
        bool _IsRoundTrip = true;

        /// <summary>
        /// 获取或设置封装测试数据的计算方法，初始化数据时，提供判断依据
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { this.SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }
        /// <summary>
        /// Initialize overwrites this. When the global method is FS, the digital-barometer-specific
        /// method is used; otherwise the global method is used.
        /// </summary>
        CalculationMethod _CalculationMethod = CalculationMethod.FS;

        /// <summary>
        /// 获取或设置是否需要验证示值误差
        /// </summary>
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { this.SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError"); }
        }
        /// <summary>
        /// False until InitialCalibrationItems turns it on. Both overloads always set it to true.
        /// </summary>
        bool _IsCheckReadingError = false;

        /// <summary>
        /// 获取或设置是否需要验证回程误差
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { this.SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError"); }
        }
        bool _IsCheckHysteresisError = false;

        /// <summary>
        /// 获取或设置示值误差检定结论
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // Only on an actual change to NotCalibration is hysteresis also forced to
                // NotCalibration. Hysteresis is therefore never evaluated while reading error is
                // off.
                if (this.SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }
        CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 获取合格判定结论
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // A snapshot of the current status, used for the label in the reading-error
                // failure line.
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = TestItemOfReadingError };
            }
        }

        /// <summary>
        /// 获取或设置回程误差检定结论
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { this.SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true); }
        }
        CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 获取合格判定结论
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                // A snapshot for the hysteresis failure line; it has no link back to the status.
                return new TestResultItemWithBool("HysteresisError") { TestItemStatus = TestItemOfHysteresisError };
            }
        }


        /// <summary>
        /// 获取或设置组数据关系对象集合
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { this.SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }
        /// <summary>
        /// Not serialized, so it is null after deserialization until InitilizeProfile rebuilds it.
        /// </summary>
        [NonSerialized]
        ListCollectionView _GroupedTestDataList;


        /// <summary>
        /// 获取或设置每个设置点的测试数据
        /// </summary>
        public ObservableCollection<DigitalBarometerSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set { this.SetPropertyValue(ref _SetPointResult, value, "SetPointResult"); }
        }
        /// <summary>
        /// Holds one entry per profile point; InitilizeProfile replaces the whole collection.
        /// </summary>
        ObservableCollection<DigitalBarometerSetPointFinalResult> _SetPointResult = new ObservableCollection<DigitalBarometerSetPointFinalResult>();

        /// <summary>
        /// 获取最大示值误差
        /// </summary>
        public double MaxReadingError
        {
            // NaN shows "/" in both strings. Any other value is formatted with a sign and given as
            // a percent of the span. For example, -0.15 over a span of 1100 is -0.0136 %, shown as
            // "-0.01".
            set
            {
                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    var uut = this.UUTInfo as PressureGaugeInfo;

                    MaxReadingErrorStr = GetBindingValueWithPlusSign(value, UUTDecimalDigits, uut.Range.Unit.ToString());

                    MaxReadingErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(uut.Range.Up.P - uut.Range.Down.P) * 100, 2);
                }
                // The number is stored after its strings, so listeners of MaxReadingError find the
                // strings already updated.
                this.SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
            get { return _MaxReadingError; }
        }
        double _MaxReadingError = double.NaN;

        /// <summary>
        /// 获取或设置最大示值误差计算结果
        /// </summary>
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { this.SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }
        string _MaxReadingErrorStr;


        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { this.SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr"); }
        }
        string _MaxReadingErrorPercentStr;

        /// <summary>
        /// 获取最大回程误差
        /// </summary>
        public double MaxHysteresisError
        {
            // Same as MaxReadingError, but formatted with GetBindingValue, so no sign is added.
            set
            {
                if (double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    var uut = this.UUTInfo as PressureGaugeInfo;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, uut.Range.Unit.ToString());

                    MaxHysteresisErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(uut.Range.Up.P - uut.Range.Down.P) * 100, 2);
                }
                this.SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
            get { return _MaxHysteresisError; }
        }
        double _MaxHysteresisError = double.NaN;

        /// <summary>
        /// 获取或设置最大回程误差计算结果
        /// </summary>
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { this.SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr"); }
        }
        string _MaxHysteresisErrorStr;

        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { this.SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr"); }
        }
        string _MaxHysteresisErrorPercentStr;

        /// <summary>
        /// 获取示值误差允许的容差
        /// </summary>
        public double ToleranceOfReading
        {
            // Only the plain string is derived, with a "±" prefix; reading tolerance has no
            // percent string.
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfReadingStr = "/";
                }
                else
                {
                    var uut = this.UUTInfo as PressureGaugeInfo;
                    ToleranceOfReadingStr = string.Format("±{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), uut.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
            get { return _ToleranceOfReading; }
        }
        double _ToleranceOfReading;

        /// <summary>
        /// 获取或设置容差的字符串形式
        /// </summary>
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set { this.SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr"); }
        }
        string _ToleranceOfReadingStr;

        /// <summary>
        /// 获取回程误差允许的容差
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            // Hysteresis tolerance also gets a percent of span. NaN, set when hysteresis is
            // skipped, shows "/" in both strings.
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = "/";
                    ToleranceOfHysteresisPercentStr = "/";
                }
                else
                {
                    var uut = this.UUTInfo as PressureGaugeInfo;
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), uut.Range.Unit.ToString());

                    ToleranceOfHysteresisPercentStr = DecimalDigitsRound.Round((value / Math.Abs(uut.Range.Up.P - uut.Range.Down.P) * 100), 2);
                }

                this.SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
            get { return _ToleranceOfHysteresisError; }
        }
        double _ToleranceOfHysteresisError;

        /// <summary>
        /// 获取或设置容差的字符串形式
        /// </summary>
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { this.SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr"); }
        }
        string _ToleranceOfHysteresisErrorStr;

        public string ToleranceOfHysteresisPercentStr
        {
            get { return _ToleranceOfHysteresisPercentStr; }
            set { this.SetPropertyValue(ref _ToleranceOfHysteresisPercentStr, value, () => ToleranceOfHysteresisPercentStr); }
        }
        string _ToleranceOfHysteresisPercentStr;

        /// <summary>
        /// 计算测量误差
        /// </summary>
        /// <returns>定计算是否成功</returns>
        public bool CalculateMeasurementError(StringBuilder NoPassContentStringBuilder)
        {
            // Does nothing and reports success when reading error is skipped or unknown.
            // Hysteresis is evaluated here too, because it uses the same rows.
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfReadingError == CalibrationRecordTestItemStatus.Unknown)
                return true;

            // Clears the old maxima first, which resets their strings to "/", so a failure below
            // never shows stale numbers.
            MaxReadingError = MaxHysteresisError = double.NaN;

            if (!IsValidMeasurementData())
            {
                MaxReadingErrorStr = MaxHysteresisErrorStr = "/";
                return false;
            }

            // All point results are cleared before any point is recalculated, so no point keeps
            // results from an earlier run.
            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                sspData.ClearResultData();
            }

            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                // A failure on any point aborts. Later points are not calculated, and the item
                // statuses stay as they were.
                if (!sspData.Calculate())
                {
                    return false;
                }
                // Reads Passed.Value, so it relies on a successful Calculate having set Passed.
                sspData.CalibrationState = sspData.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
                //处理参考值误差
                CalcReferenceAccuracy(sspData, (UUTInfo as PressureGaugeInfo).Range.Unit, sspData.SetPoint, ToleranceOfReading);
            }

            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration
                && TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Combines the per-point maximum reading errors with
                // PressureDataCalculator.GetAbsMaxValue, then compares the magnitude of the result
                // with the reading tolerance.
                var items = SetPointResult.Select(t => t.MaxReadingError);
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(items.ToList());
                if (Math.Abs(MaxReadingError) <= ToleranceOfReading)
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;

                    IsReadingErrorPass = true;
                }
                else
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;

                    IsReadingErrorPass = false;

                    NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR"),
                        GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true),
                        LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                        ToleranceOfReadingStr,
                        LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                        MaxReadingErrorStr));
                }
            }

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration
                && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Max cannot hit an empty sequence here, because IsValidMeasurementData has
                // already rejected an empty SetPointResult. The plain maximum is compared without
                // Math.Abs.
                MaxHysteresisError = this.SetPointResult.Max(t => t.MaxHysteresisError);
                if (MaxHysteresisError <= ToleranceOfHysteresisError)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    IsHysteresisErrorPass = true;
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    IsHysteresisErrorPass = false;
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                      LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR"),
                      GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true),
                      LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                      ToleranceOfHysteresisErrorStr,
                      LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                      MaxHysteresisErrorStr));
                }
            }
            else if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A skipped hysteresis shows the NotCalibration description; an Unknown one keeps
                // the "/" from the reset above.
                MaxHysteresisErrorStr = CalibrationRecordTestItemStatus.NotCalibration.Description;
            }
            return true;
        }

        /// <summary>
        /// 判断已测量数据有效性
        /// </summary>
        /// <returns>有效性</returns>
        public bool IsValidMeasurementData()
        {
            // An empty collection, or a point with no rows, returns false at once. An invalid row
            // only marks the result false and the scan goes on, which gives the same answer.
            bool retVal = true;
            if (this.SetPointResult == null || this.SetPointResult.Count == 0)
                return false;
            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                if (sspData.SetPointDataList == null || sspData.SetPointDataList.Count == 0)
                    return false;
                foreach (RoundTripDigitalBarometerSetPointData spbData in sspData.SetPointDataList)
                {
                    if (!spbData.ValidData())
                    {
                        retVal = false;
                    }
                }

            }

            return retVal;
        }

        /// <summary>
        /// 获取或设置UUT最内侧的值是否改变过(处理盖住传感器导致数据无法采集的情况时)
        /// </summary>
        public bool ReadingValueHasBeenModified
        {
            get { return _ReadingValueHasBeenModified; }
            set { this.SetPropertyValue(ref _ReadingValueHasBeenModified, value, "ReadingValueHasBeenModified"); }
        }
        bool _ReadingValueHasBeenModified = false;


        #endregion

        #endregion

        #region Methods

        #region Initialize

        /// <summary>
        /// 初始化自定义值
        /// </summary>
        public override void Initialize()
        {
            // Does nothing until UUTInfo is set. Clear runs first so that old values and results
            // are gone before the digits change and the rows are rebuilt.
            if (this.UUTInfo == null)
                return;
            Clear();
            var uut = this.UUTInfo as DigitalBarometerInfo;
            // Reference values get one more decimal than the UUT. For example, if the resolution
            // yields 2 digits, reference values use 3.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
            this.ReferenceDecimalDigits = UUTDecimalDigits + 1;
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.FS ? GlobalParam.Instance.DigitalBarometer.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            InitilizeProfile();

        }

        /// <summary>
        /// Builds Points × Cycles reading rows. For example, 5 points and 3 cycles give 5 result
        /// objects, each with 3 rows, and 15 rows in spbDatas. Each row records its cycle index,
        /// its 1-based point sequence number and back-references to this data and to its
        /// calibration point.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            ObservableCollection<RoundTripDigitalBarometerSetPointData> spbDatas = new ObservableCollection<RoundTripDigitalBarometerSetPointData>();

            SetPointResult = new ObservableCollection<DigitalBarometerSetPointFinalResult>();

            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    var sspData = new DigitalBarometerSetPointFinalResult(this);

                    for (int n = 0; n < Profile.Cycles; n++)
                    {
                        var spbData = new RoundTripDigitalBarometerSetPointData();
                        spbData.TestData = this;
                        spbData.CycleIndex = n;
                        spbData.SequenceNumber = i + 1;
                        spbData.SetPoint = Profile.Points[i].SetPoint;
                        spbData.CalibrationPoint = Profile.Points[i];

                        sspData.SetPointDataList.Add(spbData);
                        spbDatas.Add(spbData);
                    }
                    sspData.SetPoint = Profile.Points[i].SetPoint;
                    sspData.CalibrationPoint = Profile.Points[i];

                    this.SetPointResult.Add(sspData);
                }

                // Each calibration point is passed once per cycle row, so the same point appears
                // Cycles times in the sequence given to RoundSetPoint.
                Profile.RoundSetPoint(spbDatas.Select(t => t.CalibrationPoint), this);

                SequencingService.SetCollectionSequence(this.SetPointResult);
                // The grouped view is built from the flat row list and grouped by the
                // "CycleNumber" property.
                GroupedTestDataList = CreateGroupedTestDataList(spbDatas, "CycleNumber");

                if (Profile.UUTConfiguration != null
                    && Profile.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // For ISO17025 profiles, hysteresis and round-trip follow the division method
                    // alone: only Symmetric keeps them. This overrides the values set by
                    // InitialCalibrationItems.
                    IsCheckHysteresisError = (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric);
                    if (!IsCheckHysteresisError)
                    {
                        this.IsRoundTrip = false;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                    else
                    {
                        this.IsRoundTrip = true;
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化时间
        /// </summary>
        public override void InitializeTestTimer()
        {
            // Starts a new timing: the start is now, and the finish is cleared until the test
            // ends.
            StartTestDate = DateTime.Now;
            FinishTestDate = null;
        }

        /// <summary>
        /// 清空自定义值(仅仅清空值)
        /// </summary>
        public override void Clear()
        {
            // Resets values only. The rows stay in place and only their test data is cleared, so
            // the profile layout survives.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            // The chained assignment runs right to left, and each setter turns NaN into "/" in its
            // display strings.
            MaxStabilityValueError = ToleranceOfStability = MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfReading = double.NaN;
            if (SetPointResult != null)
            {
                foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
                    sspData.ClearTestData();

            }
        }



        #endregion

        #region 数据核查

        public override bool IsValidData()
        {
            // When all five items are NotCalibration, there is nothing to judge and the data
            // counts as invalid.
            int count = TestItemStatusList.Count(status => (status == CalibrationRecordTestItemStatus.NotCalibration));
            if (TestItemStatusList.Count == count) return false;
            // A failed visual check already decides the verdict, so the data counts as valid
            // without any readings. For example, appearance UnPass with empty rows returns true.
            if (!GetIsVisualTestItemPass()) return true;
            if (TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidStabilityData())
                    return false;
            }
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidMeasurementData())
                    return false;
            }

            return true;
        }


        #endregion

        #region 数据计算

        /// <summary>
        /// 计算容差
        /// </summary>
        /// <returns></returns>
        public bool CalculateTolerance()
        {
            // The reading tolerance comes from the accuracy alone: FSPercent × 10 in hPa,
            // converted to the range unit and rounded to 8 places. For example, FSPercent 0.02
            // gives 0.2 hPa, or 0.02 if the range unit is kPa. Hysteresis gets half of this
            // tolerance and stability all of it; each is NaN when that item is skipped or unknown.
            var uut = this.UUTInfo as PressureGaugeInfo;

            if (uut == null)
                return false;

            var fs = new Pressure(uut.Accuracy.FSPercent * 10, PressureUnit.HPa.ToString());

            ToleranceOfReading = Math.Round(Pressure.ConvertTo(fs, uut.Range.Unit).P, 8);

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration
                && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
            {
                ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading / 2);
            }
            else
            {
                ToleranceOfHysteresisError = double.NaN;
            }

            if (TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration
                && TestItemOfStability != CalibrationRecordTestItemStatus.Unknown)
            {
                ToleranceOfStability = Math.Abs(ToleranceOfReading);
            }
            else
            {
                ToleranceOfStability = double.NaN;
            }

            return true;
        }

        /// <summary>
        /// 计算测试数据
        /// </summary>
        /// <returns>计算是否成功</returns>
        public override bool Calculate()
        {
            // Item order matters. Tolerances come first, then the visual items, then reading and
            // hysteresis, then stability. The boolean results of the two calculation methods are
            // not used; the verdict comes from the statuses they leave behind.
            StringBuilder NoPassContentStringBuilder = new StringBuilder();//用来拼接报告数据中显示的不合格内容

            if (!CalculateTolerance())
                return false;

            //表面质量检查
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoAppearanceCheck())
                {
                    // Failure text is built from a localized format, the item label and any
                    // additional note the user entered.
                    NoPassContentStringBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"),
                        GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            //功能性检查
            if (TestItemOfFunction != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoFunction())
                {
                    var tmp = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_FUNCTION"),
                        GetCalItemSettingTxt(TestItemOfFunctionWithCode, true)) + TestItemOfFunctionWithCode.AdditionalNote;
                    NoPassContentStringBuilder.AppendLine(tmp);
                }
            }

            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //计算测量误差
                CalculateMeasurementError(NoPassContentStringBuilder);
            }

            if (TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //压力稳定性计算
                CalculateStabilityData(NoPassContentStringBuilder);
            }
            else
            {
                // A skipped stability gets the same label rule as in InitialCalibrationItems and
                // CalculateStabilityData.
                if (UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                {
                    StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                }
                else
                {
                    StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                }
            }
            // Stored before IsPass, so GetNoPassItem returns the lines from this run.
            NoPassContent = NoPassContentStringBuilder.ToString();
            //判断整体测试结论
            this.TestResult = IsPass();

            // True only for an overall Pass; an UnPass verdict returns false even though the
            // calculation itself finished.
            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 获取数据检定结论
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // Only reading and hysteresis count here. InCalibration is accepted as passing, so
            // only UnPass or Unknown makes this false.
            var items = new List<CalibrationRecordTestItemStatus> { TestItemOfReadingError, TestItemOfHysteresisError };
            bool pass = items.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            return pass;
        }

        /// <summary>
        /// Turns the entered text into numbers. Each last-cycle value is set to NaN first, so text
        /// that cannot be parsed leaves NaN rather than an old number. Parsable text is also
        /// rounded to UUTDecimalDigits. The rows then parse their own values.
        /// </summary>
        public override void AssignmentData()
        {
            if (SetPointResult == null)
                return;
            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                //赋值为NaN，这样在编辑界面复赋值时判断序列的有效性有问题。
                sspData.LatestCycleAverageReadingError = double.NaN;
                double tempValue = double.NaN;
                if (Double.TryParse(sspData.LatestCycleAverageReadingErrorString, out tempValue))
                {
                    sspData.LatestCycleAverageReadingErrorString = DecimalDigitsRound.Round(sspData.LatestCycleAverageReadingErrorString, UUTDecimalDigits);
                    sspData.LatestCycleAverageReadingError = tempValue;
                }
            }

            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                foreach (RoundTripDigitalBarometerSetPointData spbData in sspData.SetPointDataList)
                {
                    spbData.AssignmentData();
                }
            }
        }

        /// <summary>
        /// Handles a single final-result object and ignores any other type. Unlike the overload
        /// above, it does not reset the last-cycle value when parsing fails. Each of the four
        /// reading strings becomes a number, or NaN when it cannot be parsed.
        /// </summary>
        public override void AssignmentData(SetPointDataBase _spData)
        {
            if (_spData is DigitalBarometerSetPointFinalResult)
            {
                DigitalBarometerSetPointFinalResult sspData = _spData as DigitalBarometerSetPointFinalResult;
                double tempValue = double.NaN;
                if (Double.TryParse(sspData.LatestCycleAverageReadingErrorString, out tempValue))
                {
                    sspData.LatestCycleAverageReadingErrorString = DecimalDigitsRound.Round(sspData.LatestCycleAverageReadingErrorString, UUTDecimalDigits);
                    sspData.LatestCycleAverageReadingError = tempValue;
                }

                foreach (RoundTripDigitalBarometerSetPointData spbData in sspData.SetPointDataList)
                {
                    if (Double.TryParse(spbData.AscRefValueString, out tempValue))
                    {
                        spbData.AscRefValue = tempValue;
                    }
                    else
                    {
                        spbData.AscRefValue = double.NaN;
                    }

                    if (Double.TryParse(spbData.DescRefValueString, out tempValue))
                    {
                        spbData.DescRefValue = tempValue;
                    }
                    else
                    {
                        spbData.DescRefValue = double.NaN;
                    }

                    if (Double.TryParse(spbData.AscUUTValueString, out tempValue))
                    {
                        spbData.AscUUTValue = tempValue;
                    }
                    else
                    {
                        spbData.AscUUTValue = double.NaN;
                    }

                    if (Double.TryParse(spbData.DescUUTValueString, out tempValue))
                    {
                        spbData.DescUUTValue = tempValue;
                    }
                    else
                    {
                        spbData.DescUUTValue = double.NaN;
                    }
                }
            }
        }


        /// <summary>
        /// 根据界面录入的数据信息赋值
        /// </summary>
        public bool AssignmentStabilityLatestCycleData()
        {
            // Parses every point even after a failure, but returns false if any last-cycle text,
            // including an empty one, cannot be parsed.
            bool flag = true;
            foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
            {
                //赋值为NaN，这样在编辑界面复赋值时判断序列的有效性有问题。
                sspData.LatestCycleAverageReadingError = double.NaN;
                double tempValue = double.NaN;
                if (Double.TryParse(sspData.LatestCycleAverageReadingErrorString, out tempValue))
                {
                    sspData.LatestCycleAverageReadingErrorString = DecimalDigitsRound.Round(sspData.LatestCycleAverageReadingErrorString, UUTDecimalDigits);
                    sspData.LatestCycleAverageReadingError = tempValue;
                }
                else
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// 判定检定结论
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Any listed status other than NotCalibration or Pass makes the result UnPass. An item
            // left at InCalibration, for example stability after invalid data, therefore fails the
            // record.
            bool isUnpass = false;
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration
                    && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    isUnpass = true;
                    break;
                }
            }
            this.TestResult = isUnpass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return this.TestResult;
        }

        /// <summary>
        /// 获取不合格项
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Returns the text built by the most recent Calculate; it is empty after Clear.
            return NoPassContent;
        }

        /// <summary>
        /// 作用是为了解决当从数据库中取出来的数据为界面上做数据查询和数据编辑时的实体项的关联
        /// </summary>
        public override void DataMapping()
        {
            // Restores the TestData back-references on every result and row, which the loaded data
            // does not have.
            if (this.SetPointResult != null)
            {
                foreach (DigitalBarometerSetPointFinalResult sspData in this.SetPointResult)
                {
                    sspData.TestData = this;
                    foreach (RoundTripDigitalBarometerSetPointData spbData in sspData.SetPointDataList)
                    {
                        spbData.TestData = this;
                    }
                }
            }
        }

        /// <summary>
        /// 获取某个测量点对应的容差
        /// </summary>
        /// <param name="spData">测量点测量数据</param>
        /// <returns>容差</returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // The same value as the reading tolerance, but not rounded. It does not depend on
            // spData, so every point gets the same tolerance.
            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;

            if (uut == null)
                return double.NaN;

            var fs = new Pressure(uut.Accuracy.FSPercent * 10, PressureUnit.HPa.ToString());
            return Pressure.ConvertTo(fs, uut.Range.Unit).P;
        }

        /// <summary>
        /// 初始化某个测量点
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        /// <summary>
        /// 验证某个测量点数据的有效性
        /// </summary>
        /// <returns>测量点数据有效性</returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Accepts every point without checking it.
            return true;
        }

        /// <summary>
        /// 计算某个测量点的数据。计算所使用的单位与uut中的单位保持一致。
        /// </summary>
        /// <returns>true成功，否计算失败，将保持原有数据不变。</returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Reports success without computing anything; per-point work is done by each result's
            // Calculate during CalculateMeasurementError.
            return true;
        }

        /// <summary>
        /// Each of the three pass flags recomputes the combined pass status whenever it is set.
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set
            {
                this.SetPropertyValue(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        public bool IsStabilityErrorPass
        {
            get { return _IsStabilityErrorPass; }
            set
            {
                this.SetPropertyValue(ref _IsStabilityErrorPass, value, "IsStabilityErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                this.SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
                SetIsCalibrationDataPass();
            }
        }
        public bool IsCalibrationDataPass
        {
            get
            {
                return _isCalibrationDataPass;
            }
            set
            {
                this.SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass");
            }
        }
        /// <summary>
        /// Clear sets this to Unknown without touching the three flags, so the next flag assignment
        /// recomputes it from their current values.
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set
            {
                this.SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }

        /// <summary>
        /// Pass only when all three flags are true. For example, reading true, hysteresis false and
        /// stability true gives UnPass.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            IsCalibrationDataPass = IsHysteresisErrorPass && IsStabilityErrorPass && IsReadingErrorPass;
            if (IsCalibrationDataPass)
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            else IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// The flags default to true, so an item that is never evaluated does not pull the combined
        /// status down.
        /// </summary>
        bool _IsReadingErrorPass = true;
        bool _IsStabilityErrorPass = true;
        bool _IsHysteresisErrorPass = true;
        bool _isCalibrationDataPass = true;

        CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        #endregion
        /// <summary>
        /// 获取图表数据
        /// </summary>
        /// <param name="testData">大气压力计测试数据</param>
        /// <returns></returns>
        public static ObservableCollection<ChartPoint> GetChartPointList(JJG1084_2013_TestData testData)
        {
            // One ascending point is made per profile sequence number, using the largest magnitude
            // among the ascending average errors. For Symmetric or RoundTrip profiles, a
            // descending pass follows in reverse order. Each point carries its error as a percent
            // of span, the reading tolerance and the UUT digits.
            ObservableCollection<ChartPoint> chartData = new ObservableCollection<ChartPoint>();
            var uut = testData.UUTInfo as PressureGaugeInfo;
            double range = Math.Abs(uut.Range.Up.P - uut.Range.Down.P);

            if (testData != null && testData.SetPointResult != null)
            {
                for (int i = 1; i <= testData.Profile.Points.Count; i++)
                {
                    List<DigitalBarometerSetPointFinalResult> sspds = testData.SetPointResult.Where(t => t.SequenceNumber == i).ToList();
                    if (sspds != null && sspds.Count > 0)
                    {
                        var cp = new ChartPoint();
                        cp.SetPoint = sspds[0].CalibrationPoint.SetPoint;
                        cp.Error = PressureDataCalculator.GetAbsMaxValue(sspds.Select(pData => pData.AscAverageReadingError).ToList());
                        cp.ErrorPercent = cp.Error / Math.Abs(range) * 100;
                        cp.Tolerance = testData.ToleranceOfReading;
                        cp.DecimalDigits = testData.UUTDecimalDigits;
                        // On the ascending pass, only negative points of a Symmetric profile are
                        // drawn as Down. For example, points -100, 0 and 100 give Down, Up, Up.
                        cp.Stroke = testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && cp.SetPoint < 0 ? Stroke.Down : Stroke.Up;
                        chartData.Add(cp);
                    }
                }
                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric
                    || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                {
                    // The descending pass counts down from the number of results. A point at or
                    // above zero is Down, otherwise Up, so 100, 0 and -100 give Down, Down, Up.
                    for (int i = testData.SetPointResult.Count; i > 0; i--)
                    {
                        List<DigitalBarometerSetPointFinalResult> sspds = testData.SetPointResult.Where(t => t.SequenceNumber == i).ToList();
                        if (sspds != null && sspds.Count > 0)
                        {
                            var cp = new ChartPoint();
                            cp.SetPoint = sspds[0].CalibrationPoint.SetPoint;
                            cp.Error = PressureDataCalculator.GetAbsMaxValue(sspds.Select(pData => pData.DescAverageReadingError).ToList());
                            cp.ErrorPercent = cp.Error / Math.Abs(range) * 100;
                            cp.Tolerance = testData.ToleranceOfReading;
                            cp.DecimalDigits = testData.UUTDecimalDigits;
                            cp.Stroke = cp.SetPoint >= 0 ? Stroke.Down : Stroke.Up;

                            chartData.Add(cp);
                        }
                    }
                }
            }

            return chartData;
        }


        /// <summary>
        /// 获取示值重复性数据
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID"></param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Returns one group per call. The set point is matched exactly, with the first result
            // as a fallback. Each cycle row adds an ascending and a descending value, so the
            // expected count is Cycles × 2 (for example, 3 cycles give 6 values). Values are
            // converted from the range unit to the uncertainty unit.
            var rets = new ObservableCollection<SingleGroupRepeatabiletyData>();

            var item = SetPointResult.Where(t => t.SetPoint == setpoint).FirstOrDefault();
            if (item == null)
            {
                item = SetPointResult.FirstOrDefault();
            }

            Unit _uncertaintyUnit = Unit.GetUnit(uncertaintyUnit);
            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
            string unit = uut.Range.Unit.ToString();

            int count = Profile.Cycles * 2;

            SingleGroupRepeatabiletyData repeatabiletyGroup = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, count, this.UUTDecimalDigits);

            repeatabiletyGroup.Datas = new ObservableCollection<SetPointDataValue>();

            // The source decides what is collected: UUT readings, reference readings with their
            // extra digit, or UUT minus reference. Any other source leaves the group with no
            // values.
            TypeAComponentDataSource source = TypeAComponentDataSource.Parse(dataSourceTypeID);

            foreach (RoundTripDigitalBarometerSetPointData spd in item.SetPointDataList)
            {
                if (source == TypeAComponentDataSource.FromData)
                {
                    repeatabiletyGroup.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(spd.AscUUTValue, unit), _uncertaintyUnit).P });
                    repeatabiletyGroup.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(spd.DescUUTValue, unit), _uncertaintyUnit).P });
                }

                else if (source == TypeAComponentDataSource.FromRefData)
                {
                    repeatabiletyGroup.Datas.Add(new SetPointDataValue() { DecimalDigits = ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(spd.AscRefValue, unit), _uncertaintyUnit).P });
                    repeatabiletyGroup.Datas.Add(new SetPointDataValue() { DecimalDigits = ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(spd.DescRefValue, unit), _uncertaintyUnit).P });
                }
                else if (source == TypeAComponentDataSource.FromDIFData)
                {
                    //这里计算dif可能有精度问题
                    repeatabiletyGroup.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(spd.AscUUTValue - spd.AscRefValue, unit), _uncertaintyUnit).P });
                    repeatabiletyGroup.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(spd.DescUUTValue - spd.DescRefValue, unit), _uncertaintyUnit).P });
                }
            }

            rets.Add(repeatabiletyGroup);

            return rets;
        }

        /// <summary>
        /// 获取不确定度模型ID
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <param name="setpoint"></param>
        /// <returns></returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Returns the model ID of the first result, whatever item type or set point is asked
            // for; it is null when there are no results.
            return SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="uRecord"></param>
        /// <param name="calibrationItemType"></param>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Nothing is changed if the range text cannot be parsed or the record is null. Each
            // point takes the evaluation entry with an exactly equal set point. The expanded
            // uncertainty is converted to the range unit, and the standard uncertainty and model
            // ID are stored with it.
            PressureRange range;
            if (!PressureRange.TryParse(UUTInfo.UUTRangeStr, out range))
                return;
            var datas = SetPointResult;
            if (uRecord != null)
            {
                foreach (var item in datas)
                {
                    var evData = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (evData != null)
                    {
                        var p = new Pressure(evData.ExpandedUncertainty, evData.UncertaintyUnit);
                        item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(p, range.Unit), evData.InclusionFactor, "");
                        if (item.Uncertainty != null)
                        {
                            item.Uncertainty.UncertaintyValue = evData.StandardUncertainty;
                            item.UncertaintyModelID = evData.EvaluationModel.ID;

                            //设置A类值
                            SingleComponentDataBase typeA = null;
                            // Takes the first type A component found, searching the components in
                            // order and going into compound ones, and uses it as the
                            // repeatability, rounded to one more digit than the UUT.
                            foreach (var item2 in evData.ComponentDatas)
                            {
                                typeA = FindTypeA(item2);
                                if (typeA != null)
                                {
                                    break;
                                }
                            }
                            if (typeA != null)
                            {
                                item.DUTRepeatability = typeA.Result;
                                item.DUTRepeatabilityString = DecimalDigitsRound.Round(typeA.Result, UUTDecimalDigits + 1);
                            }
                        }
                    }
                }

                // The point with the largest uncertainty value gives the instrument-level
                // uncertainty texts.
                var max = datas.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (max != null)
                {
                    UUTInfo.Uncertainty = max.UncertaintyString;
                    UUTInfo.EUncertainty = max.EUncertaintyString;
                }
            }
        }

        //查找A类数据集合
        private SingleComponentDataBase FindTypeA(SingleComponentDataBase component)
        {
            // A depth-first search. Inside a compound component, the first direct type A child
            // wins; otherwise nested compounds are searched in order. It returns null when none is
            // found.
            if (component.Component.IsTypeCompound())
            {
                var compound = component as TypeCompoundEvaluationData;
                foreach (var item in compound.SubDatas)
                {
                    if (item.Component.IsTypeA())
                        return item;
                    else if (item.Component.IsTypeCompound())
                    {
                        var ret = FindTypeA(item);
                        if (ret != null)
                            return ret;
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
        /// 获取不确定结果点
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <returns></returns>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Returns all result objects as base types, or null when SetPointResult is null.
            return SetPointResult?.Select(t => t as SetPointDataBase)?.ToList();
        }

        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="udics"></param>
        /// <param name="calibrationItemType"></param>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Only keys that are final results of this type are assigned; other keys are skipped.
            // The largest uncertainty then sets the instrument-level texts, the same as in the
            // other overload.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var item in udics.Keys)
                {
                    var spd = item as DigitalBarometerSetPointFinalResult;
                    if (spd != null)
                    {
                        spd.Uncertainty = udics[item];
                    }
                }

                var max = SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (max != null)
                {
                    UUTInfo.Uncertainty = max.UncertaintyString;
                    UUTInfo.EUncertainty = max.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// 获取历史误差
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical errors come from the final results; the base helper uses the overrides
            // below for each point's values.
            return GetHistoricalErrorDataInternal(record, SetPointResult);
        }

        protected override List<TestItemType> GetTestItemType()
        {
            // Indicator and hysteresis errors are added only when their items are calibrated;
            // stability is never added.
            var items = base.GetTestItemType();
            if (IsCalibration(TestItemOfReadingError))
                items.Add(TestItemType.IndicatorError);
            if (IsCalibration(TestItemOfHysteresisError))
                items.Add(TestItemType.HysteresisError);
            return items;
        }

        protected override TestDataBase.ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            // A point of another type gives NaN, converted implicitly to an ErrorResult.
            var item = dataBase as DigitalBarometerSetPointFinalResult;
            if (item != null)
                return new ErrorResult(item.MaxReadingError, item.MaxReadingErrorPercent, null);
            else
                return double.NaN;
        }

        protected override TestDataBase.ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            // Same as the indicator error, but built from the point's hysteresis maximum and its
            // percent.
            var item = dataBase as DigitalBarometerSetPointFinalResult;
            if (item != null)
                return new ErrorResult(item.MaxHysteresisError, item.MaxHysteresisErrorPercent, null);
            else
                return double.NaN;
        }
        #endregion
    }
}
