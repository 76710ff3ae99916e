/*
 * Holds the recorded test data and the pass/fail judgement for an aneroid barometer or barograph
 * across six status fields: appearance, other, temperature coefficient, temperature coefficient
 * value, barometric indication error and supplementary correction value. InitilizeProfile builds
 * the set point structures from the calibration profile. InitialCalibrationItems seeds each item's
 * status from the selected calibration items, and AssignmentData pushes entered values into the
 * set points. Calculate picks a Requirement by device type, runs the Do...Check methods in a fixed
 * order and collects failure lines in one StringBuilder that becomes NoPassContent, then sets
 * TestResult through IsPass. The checks read Requirement, so Calculate must assign it before any
 * of them runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.SubDUTType;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJG-272-2024 檢定規程測試數據
    /// </summary>
    [Serializable]
    public class JJG272_2024_TestData : TestDataBase
    {
        #region Constants

        /// <summary>
        /// Put in front of the allowable value in barometric error failure messages, so a tolerance
        /// is shown as a symmetric band around zero.
        /// </summary>
        private const string PLUS_MINUS = "±";
        /// <summary>
        /// Joins the pressure unit and the temperature unit into a rate unit, such as pressure unit
        /// + "/" + temperature unit, for the temperature coefficient value message.
        /// </summary>
        private const string BACK_SLASH = "/";

        #endregion

        #region Members

        /// <summary>
        /// 外觀檢查
        /// </summary>
        TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;

        /// <summary>
        /// 其他檢查
        /// </summary>
        TestResultItemWithBool _TestItemOfOtherCheckWithCode;

        /// <summary>
        /// 外觀檢查結果
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 其他檢查結果
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfOtherCheck = CalibrationRecordTestItemStatus.Pass;

        #endregion

        #region Properties

        /// <summary>
        /// 完整待校設備本身資訊
        /// </summary>
        AneroidBarometerInfo _FullDUTInfo = null;
        /// <summary>
        /// Typed view of UUTInfo, used wherever device-type details such as AneroidBarometerType or
        /// Resolution are needed.
        /// </summary>
        public AneroidBarometerInfo FullDUTInfo
        {
            get
            {
                // The cast is cached once it succeeds. A later change of UUTInfo is not picked up,
                // while a failed cast leaves null and is retried on the next read.
                if (_FullDUTInfo == null)
                    _FullDUTInfo = this.UUTInfo as AneroidBarometerInfo;

                // Callers dereference this without a null check, so UUTInfo must be an
                // AneroidBarometerInfo before IsPass, Calculate or Initialize run.
                return _FullDUTInfo;
            }
        }

        /// <summary>
        /// 測試規格
        /// </summary>
        public JJG272_2024_TestDataRequirement Requirement { get; private set; }

        /// <summary>
        /// 測試項目狀態區
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // A fresh list is built on each read, so editing it never changes the item
                // statuses. IsPass and IsValidData both evaluate over exactly this set.
                List<CalibrationRecordTestItemStatus> list = new List<CalibrationRecordTestItemStatus>()
                                                               {
                                                                   this.TestItemOfAppearanceCheck,
                                                                   this.TestItemOfOtherCheck,
                                                                   this.TestItemOfTemperatureCoefficient,
                                                                   this.TestItemOfTemperatureCoefficientValue,
                                                                   this.TestItemOfBarometricError,
                                                                   this.TestItemOfSupplementaryCorrectionValue
                                                               };

                // Barographs have no supplementary correction step, which matches Calculate
                // skipping that check for the barograph requirement.
                if (this.FullDUTInfo.AneroidBarometerType.IsAneroidBarograph)
                {
                    // 自記式氣壓計，不需要檢定補正值項目
                    list.Remove(this.TestItemOfSupplementaryCorrectionValue);
                }

                return list;
            }
        }

        /// <summary>
        /// 外觀檢查與其他檢查狀態列表
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // Holds only the two visual items, so a caller can decide on appearance and other
                // checks alone before looking at any measured data.
                List<CalibrationRecordTestItemStatus> list = new List<CalibrationRecordTestItemStatus>()
                                                       {
                                                           this.TestItemOfAppearanceCheck,
                                                           this.TestItemOfOtherCheck
                                                       };

                return list;
            }
        }

        #endregion

        #region 外觀檢查 (0)

        /// <summary>
        /// 外觀檢查
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get
            {
                // Plain status value used in the summary lists. The WithCode object below mirrors
                // it through a two-way binding.
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }

        /// <summary>
        /// 外觀檢查 (含代碼)
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Created lazily, so the binding is set up on first use. IsPass starts from the
                // current status, and TestItemStatusBinding ties the object to
                // TestItemOfAppearanceCheck. The same instance is then returned on every read.
                if (_TestItemOfAppearanceCheckWithCode == null)
                    _TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                                                      {
                                                          IsCheck = true,
                                                          IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck),
                                                      }.TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool;

                return _TestItemOfAppearanceCheckWithCode;
            }
            set
            {
                // The reverse binding is attached only when SetPropertyValue reports that the
                // stored object was replaced. An object assigned here, for example by
                // ImportOtherItemTestData, then pushes its status back into
                // TestItemOfAppearanceCheck.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    // 反向綁定
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary>
        /// 檢查外觀
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        private bool DoAppearanceCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // Starts at true so that a skipped item counts as passed for the caller.
            bool isPass = true;

            // 不需要檢查時，略過並回傳Pass
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.Unknown)
                return isPass;

            // Pulls the status from the code-bearing object, which holds the user's choice, into
            // the plain status field that TestItemStatusList and IsPass read.
            TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;

            // Only Pass counts as passing here. Any other status that reaches this line, such as
            // UnPass, produces a failure line.
            isPass = TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.Pass;
            // A null builder still lets the status be evaluated; it only suppresses the message.
            if (!isPass && noPassContentStringBuilder != null)
            {
                // The failure line is the localized unqualified format filled with the item name
                // and the item's code text. The free-text AdditionalNote is appended after the
                // formatted part, not inside it.
                string str = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED"),
                                           LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE"),
                                           GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote;
                // AppendLine gives one failure per line, so NoPassContent lists every failed item
                // in the order the checks ran.
                noPassContentStringBuilder.AppendLine(str);
            }

            return isPass;
        }

        #endregion

        #region 其他檢查 (0.1)

        /// <summary>
        /// 其他檢查
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfOtherCheck
        {
            get
            {
                // Same pattern as the appearance check: the plain status is what the summary lists
                // read.
                return _TestItemOfOtherCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfOtherCheck, value, () => TestItemOfOtherCheck);
            }
        }

        /// <summary>
        /// 其他檢查 (含代碼)
        /// </summary>
        public TestResultItemWithBool TestItemOfOtherCheckWithCode
        {
            get
            {
                // Lazily built and bound to TestItemOfOtherCheck the same way as the appearance
                // object, then cached for later reads.
                if (_TestItemOfOtherCheckWithCode == null)
                    _TestItemOfOtherCheckWithCode = new TestResultItemWithBool("OtherCheck")
                                                 {
                                                     IsCheck = true,
                                                     IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfOtherCheck),
                                                 }.TestItemStatusBinding(() => TestItemOfOtherCheck) as TestResultItemWithBool;

                return _TestItemOfOtherCheckWithCode;
            }
            set
            {
                // Reverse binding is attached only on an actual replacement, so the imported
                // object drives TestItemOfOtherCheck afterwards.
                if (SetPropertyValue(ref _TestItemOfOtherCheckWithCode, value, () => TestItemOfOtherCheckWithCode))
                {
                    // 反向綁定
                    value.TestItemStatusReverseBinding(() => TestItemOfOtherCheck);
                }
            }
        }

        /// <summary>
        /// 檢查其他
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        private bool DoOtherCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // Mirrors DoAppearanceCheck: skipped items return true and leave no message.
            bool isPass = true;

            // 不需要檢查時，略過並回傳Pass
            if (this.TestItemOfOtherCheck == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfOtherCheck == CalibrationRecordTestItemStatus.Unknown)
                return isPass;

            // The status chosen on the code-bearing object becomes the status used for the overall
            // verdict.
            TestItemOfOtherCheck = TestItemOfOtherCheckWithCode.TestItemStatus;

            isPass = TestItemOfOtherCheck == CalibrationRecordTestItemStatus.Pass;
            if (!isPass && noPassContentStringBuilder != null)
            {
                // Same message layout as the appearance check, with the "others" item name and
                // this item's code text and note.
                string str = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED"),
                                           LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_OTHERS"),
                                           GetCalItemSettingTxt(TestItemOfOtherCheckWithCode, true)) + TestItemOfOtherCheckWithCode.AdditionalNote;
                noPassContentStringBuilder.AppendLine(str);
            }

            return isPass;
        }

        #endregion

        #region 溫度系數 (1、1.1)

        /// <summary>
        /// 溫度系數 (Boolean Result)
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTemperatureCoefficient
        {
            get
            {
                // Overall temperature coefficient status. DoTemperatureCoefficientCheck sets it to
                // Pass only when both of its steps pass.
                return _TestItemOfTemperatureCoefficient;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTemperatureCoefficient, value, () => TestItemOfTemperatureCoefficient);
            }
        }

        /// <summary>
        /// 溫度系數 (Boolean Result) (含代碼)
        /// </summary>
        public TestResultItemWithBool TestItemOfTemperatureCoefficientWithCode
        {
            get
            {
                // A new object is built on each read with only the code and the current status. It
                // is used to render the item's code text in messages, and nothing written to it is
                // kept.
                return new TestResultItemWithBool("TemperatureCoefficient")
                {
                    TestItemStatus = this.TestItemOfTemperatureCoefficient
                };
            }
        }

        /// <summary>
        /// 溫度系數影響值 Result
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTemperatureCoefficientValue
        {
            get
            {
                // Result of the second step alone, the temperature coefficient value check. It is
                // one of the six statuses that IsPass requires to be Pass or NotCalibration.
                return _TestItemOfTemperatureCoefficientValue;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTemperatureCoefficientValue, value, () => TestItemOfTemperatureCoefficientValue);
            }
        }

        /// <summary>
        /// 檢查溫度係數
        /// </summary>
        public bool IsCheckTemperatureCoefficient
        {
            get
            {
                // Set by InitialCalibrationItems: true when the selected calibration item status
                // is InCalibration, false when a fixed status was chosen.
                return _IsCheckTemperatureCoefficient;
            }
            set
            {
                SetPropertyValue(ref _IsCheckTemperatureCoefficient, value, () => IsCheckTemperatureCoefficient);
            }
        }

        /// <summary>
        /// Temperature Coefficient Result
        /// </summary>
        public AneroidBarometerTemperatureCoefficientSetPointFinalResult TemperatureCoefficientResult
        {
            get
            {
                // Holds the high and low temperature set point data plus the derived figures.
                // InitilizeProfile creates it only when the profile item is checked, so it can be
                // null.
                return _TemperatureCoefficientResult;
            }
            set
            {
                SetPropertyValue(ref _TemperatureCoefficientResult, value, () => TemperatureCoefficientResult);
            }
        }

        /// <summary>
        /// 溫度系數影響值(Bar/℃)
        /// </summary>
        public double TemperatureCoefficient
        {
            get
            {
                // Stored in step with TemperatureCoefficientString. NaN means no value, which is
                // the state Clear and ClearTestItemData restore.
                return _TemperatureCoefficient;
            }
            set
            {
                // The display string is always refreshed first, formatted with 2 decimal places.
                TemperatureCoefficientString = DoubleValueToStringValue(value, 2);
                // NaN skips the parse-back and stays NaN, keeping the "no value" state distinct
                // from zero.
                if (!double.IsNaN(value))
                {
                    double outputValue = value;
                    // When the formatted string parses, the stored double becomes the parsed
                    // figure. The stored value then matches the displayed digits; if the string
                    // shows 0.12, the stored value is 0.12 whatever extra digits came in. If
                    // parsing fails, the unrounded input is kept.
                    value = (TryParseFrom(TemperatureCoefficientString, out outputValue)) ? outputValue : value;
                }

                SetPropertyValue(ref _TemperatureCoefficient, value, () => TemperatureCoefficient);
            }
        }

        /// <summary>
        /// Text form of the coefficient. AssignmentData parses it back into the profile's manual
        /// TemperatureCoefficient, so it also acts as the input field for a manually entered value.
        /// </summary>
        public string TemperatureCoefficientString
        {
            get
            {
                return _TemperatureCoefficientString;
            }
            set
            {
                SetPropertyValue(ref _TemperatureCoefficientString, value, () => TemperatureCoefficientString);
            }
        }

        /// <summary>
        /// 檢查溫度系數
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        public bool DoTemperatureCoefficientCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // Returns true without touching any status when the item is not calibrated, unknown,
            // or hidden in the profile.
            bool isPass = true;

            if (this.TestItemOfTemperatureCoefficient == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfTemperatureCoefficient == CalibrationRecordTestItemStatus.Unknown)
                return isPass;

            // The profile must be an AneroidBarometerCalibrationProfile here; its IsShowTestItem
            // flag decides whether the item is judged at all.
            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;
            if (!profile.TestItemOfTemperatureCoefficient.IsShowTestItem)
                return isPass;

            // Pessimistic default: the result and the status are marked failed up front and
            // flipped to Pass only after both steps succeed. An exception partway through
            // therefore leaves UnPass rather than a stale Pass.
            isPass = false;
            this.TemperatureCoefficientResult.Passed = false;
            this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.UnPass;

            AneroidBarometerInfo uut = this.UUTInfo as AneroidBarometerInfo;

            // Limits and errors in messages get one more decimal than the device reading. If the
            // device shows 1 decimal, the message values use 2.
            int roundDigits = UUTDecimalDigits + 1;
            // Messages use the unit of the lower range bound as the pressure unit.
            string unit = uut.Range.Down.SUnit;
            string temperatureUnit = AneroidBarometerInfo.DefaultTemperatureUnitString;

            bool resultOfStep1 = false;
            bool resultOfStep2 = false;

            // With a manual coefficient there is no measured high/low change to judge. The profile
            // value is copied in through the TemperatureCoefficient setter, which also rounds it
            // to 2 decimals, and step 1 passes outright.
            if (profile.IsManualInputTemperatureCoefficient)
            {
                // 手動輸入溫度系數時，此step1直接判斷為pass即可
                TemperatureCoefficient = profile.TemperatureCoefficient;

                resultOfStep1 = true; // Set Test Result Pass
            }
            else
            {
                // Derives the measured figures from the high and low temperature data before the
                // requirement reads them. Skipping this would judge stale values.
                TemperatureCoefficientResult.Calculate();

                double actual;
                // Compares the high/low temperature pressure change against the requirement for
                // this device type and returns the measured figure through actual for the message.
                resultOfStep1 = Requirement.HighLowTemperatureAtmosphereChange.Check(TemperatureCoefficientResult, this, out actual);
                if (!resultOfStep1 && noPassContentStringBuilder != null)
                {
                    // The tolerance is looked up again only to print it; the pass decision has
                    // already been made by Check.
                    double tolerance = Requirement.HighLowTemperatureAtmosphereChange.GetSetPointTolerance(TemperatureCoefficientResult, this);
                    string allowableValue = DecimalDigitsRound.GetBindingValue(tolerance, roundDigits, unit, false);
                    string maxError = DecimalDigitsRound.GetBindingValue(actual, roundDigits, unit, false);

                    // Failure line: item name, code text, then the "allowable value" and "actual
                    // maximum value" labels, each followed by its rounded figure with unit.
                    string str = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_TOLERANCE_MAXERROR"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_HIGHLOWTEMPERATUREATMOSPHERECHANGE"),
                                                GetCalItemSettingTxt(TestItemOfTemperatureCoefficientWithCode, true),
                                                LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"),// "允許值",
                                                allowableValue,
                                                LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"),// "實際最大值",
                                                maxError);
                    noPassContentStringBuilder.AppendLine(str);
                }
            }
            // Step 2 always runs, even when step 1 failed, so its own status and message are
            // produced in every case.
            resultOfStep2 = DoTemperatureCoefficientValueCheck(ref noPassContentStringBuilder);

            // Both steps must pass; either one failing keeps the UnPass set above.
            if (resultOfStep1 && resultOfStep2)
            {
                isPass = true;
                this.TemperatureCoefficientResult.Passed = true;
                this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.Pass;
            }

            return isPass;
        }

        /// <summary>
        /// 檢查溫度系數影響值
        /// </summary>
        public bool DoTemperatureCoefficientValueCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // Unlike the other checks there is no early return on NotCalibration or a hidden item.
            // Calculate calls this directly when the temperature coefficient item is
            // NotCalibration, so this status is still judged then.
            bool isPass = true;

            // 額外步驟: 此檢查執行前，已填入檢定數值正確

            isPass = false;
            // Starts as UnPass and becomes Pass only when the requirement check succeeds.
            this.TestItemOfTemperatureCoefficientValue = CalibrationRecordTestItemStatus.UnPass;

            double actual;
            AneroidBarometerInfo UUT = this.UUTInfo as AneroidBarometerInfo;

            // Same rounding as step 1: one decimal beyond the device reading.
            int roundDigits = UUTDecimalDigits + 1;
            string unit = UUT.Range.Down.SUnit;
            string temperatureUnit = AneroidBarometerInfo.DefaultTemperatureUnitString;

            bool result = false;

            // Judges the coefficient itself against the requirement. TemperatureCoefficientResult
            // must be set, since the requirement reads it along with this test data.
            result = Requirement.TemperatureCoefficient.Check(this.TemperatureCoefficientResult, this, out actual);
            if (!result && noPassContentStringBuilder != null)
            {
                double tolerance = Requirement.TemperatureCoefficient.GetSetPointTolerance(TemperatureCoefficientResult, this);
                // The coefficient is a pressure change per degree, so the printed unit joins the
                // pressure unit and the temperature unit with a slash.
                string bindingUnit = unit + BACK_SLASH + temperatureUnit;
                // Tolerance and actual value are formatted with the same digits and unit so they
                // can be compared side by side in the message.
                string allowableValue = DecimalDigitsRound.GetBindingValue(tolerance, roundDigits, bindingUnit, false);
                string maxError = DecimalDigitsRound.GetBindingValue(actual, roundDigits, bindingUnit, false);

                string str = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_TOLERANCE_MAXERROR"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURE_COEFFICIENT"),
                                            GetCalItemSettingTxt(TestItemOfTemperatureCoefficientWithCode, true),
                                            LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"),// "允許值",
                                            allowableValue,
                                            LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"),// "實際最大值",
                                            maxError);
                noPassContentStringBuilder.AppendLine(str);
            }

            // Pass only when Check succeeded; nothing else here can raise it to Pass.
            if (result)
            {
                isPass = true;
                this.TestItemOfTemperatureCoefficientValue = CalibrationRecordTestItemStatus.Pass;
            }

            return isPass;
        }

        #endregion

        #region 示值誤差 (2、2.1)

        /// <summary>
        /// 示值誤差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBarometricError
        {
            get
            {
                // Status of the barometric indication error item, judged over every set point in
                // SetPointResult.
                return _TestItemOfBarometricError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfBarometricError, value, () => TestItemOfBarometricError);
            }
        }

        /// <summary>
        /// 示值誤差 (含代碼)
        /// </summary>
        public TestResultItemWithBool TestItemOfBarometricErrorWithCode
        {
            get
            {
                // Fresh object each read, carrying the code and the current status for message
                // text only.
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = this.TestItemOfBarometricError
                };
            }
        }


        /// <summary>
        /// 檢查氣壓示值誤差
        /// </summary>
        public bool IsCheckBarometricError
        {
            get
            {
                // Set by InitialCalibrationItems from the selected status for this item's code.
                return _IsCheckBarometricError;
            }
            set
            {
                SetPropertyValue(ref _IsCheckBarometricError, value, () => IsCheckBarometricError);
            }
        }


        /// <summary>
        /// SetPoint Data
        /// </summary>
        public ObservableCollection<AneroidBarometerSetPointFinalResult> SetPointResult
        {
            get
            {
                // One entry per profile point, in profile order, each holding one round trip per
                // cycle. Null until InitilizeProfile runs with the item checked.
                return _SetPointResult;
            }
            set
            {
                SetPropertyValue(ref _SetPointResult, value, () => SetPointResult);
            }
        }

        /// <summary>
        /// 計算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            // Chosen in Calculate from the global settings; the other members shown here only
            // store it.
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }


        /// <summary>
        /// 檢查氣壓示值誤差
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        public bool DoBarometricErrorCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // Returns true without judging when the item is not calibrated, unknown, or hidden in
            // the profile.
            bool isPass = true;

            if (this.TestItemOfBarometricError == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfBarometricError == CalibrationRecordTestItemStatus.Unknown)
                return isPass;

            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;
            if (!profile.TestItemOfBarometricError.IsShowTestItem)
                return isPass;

            // Failed by default; the item becomes Pass only if every set point ends up passed.
            isPass = false;
            this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.UnPass;

            // All points are calculated before any is judged. The barograph branch reads the
            // middle point's averaged error, so that point must already be computed when earlier
            // points are checked.
            foreach (AneroidBarometerSetPointFinalResult d in this.SetPointResult)
            {
                d.Calculate();
            }

            AneroidBarometerInfo uut = this.UUTInfo as AneroidBarometerInfo;

            // Indication error messages use the device's own digits, with no extra decimal.
            int roundDigits = UUTDecimalDigits;
            string unit = uut.Range.Down.SUnit;

            // Read once; decides whether errors are judged relative to the middle point.
            bool isAneroidBarograph = FullDUTInfo.AneroidBarometerType.IsAneroidBarograph;

            foreach (AneroidBarometerSetPointFinalResult resultItem in this.SetPointResult)
            {
                // Both the point and its first cycle are reset, so a value left over from an
                // earlier run cannot carry over.
                resultItem.Passed = false;

                // Only the first cycle's data is judged here.
                RoundTripAneroidBarometerSetPointData cycle1 = resultItem.CycleData1;
                cycle1.Passed = false;

                bool result = false;

                if (isAneroidBarograph)
                {
                    // The middle point by integer division: 5 points give index 2, the third
                    // point; 4 points also give index 2, the third of four.
                    int middleIdx = this.SetPointResult.Count / 2;
                    RoundTripAneroidBarometerSetPointData middleZeroPoint = this.SetPointResult[middleIdx].CycleData1;

                    // Barograph errors are taken relative to the middle point. An averaged error
                    // of 0.3 at this point and 0.1 at the middle point gives a zero-based error of
                    // 0.2. The middle point itself always gets 0.
                    cycle1.MiddleZeroBasedError = cycle1.AverageBarometricError - middleZeroPoint.AverageBarometricError;

                    double resultactural;
                    // The same requirement entry serves both device kinds; how it uses
                    // MiddleZeroBasedError for barographs is up to the requirement.
                    result = Requirement.AverageBarometricError10hPa.Check(cycle1, this, out resultactural);
                    // 每步驟都要看狀態，才能取得錯誤訊息
                    if (!result && noPassContentStringBuilder != null)
                    {
                        double p = cycle1.SetPoint;
                        // The set point is printed with default ToString formatting followed by
                        // the unit, for example 1000 and the unit text joined.
                        string setpoint = p.ToString() + unit;
                        double tolerance = Requirement.AverageBarometricError10hPa.GetSetPointTolerance(cycle1, this);
                        // The tolerance is printed as a ± band around zero.
                        string allowableValue = PLUS_MINUS + DecimalDigitsRound.GetBindingValue(tolerance, roundDigits, unit, false);
                        // The actual value is formatted with the last argument true, unlike the
                        // tolerance, which passes false.
                        string maxActual = DecimalDigitsRound.GetBindingValue(resultactural, roundDigits, unit, true);

                        string str = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_POINT_TOLERANCE_MAXERROR"),
                                                   LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_AVERAGEBAROMETRICERROR10HPA"),
                                                   GetCalItemSettingTxt(TestItemOfBarometricErrorWithCode, true),
                                                   LanguageHelper.Instance.GetString("LANG_UUT_POINT"),// "點",
                                                   setpoint,
                                                   LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"),// "允許值",
                                                   allowableValue,
                                                   LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"),// "實際最大值",
                                                   maxActual);
                        noPassContentStringBuilder.AppendLine(str);
                    }

                    if (result)
                    {
                        resultItem.Passed = resultItem.Passed;
                    }
                }
                else
                {
                    double resultActual;
                    // Non-barograph path: the averaged error at each point is judged directly,
                    // with no middle-point offset.
                    result = Requirement.AverageBarometricError10hPa.Check(cycle1, this, out resultActual);
                    // 每步驟都要看狀態，才能取得錯誤訊息
                    if (!result && noPassContentStringBuilder != null)
                    {
                        double p = cycle1.SetPoint;
                        string setpoint = p.ToString() + unit;
                        // Tolerance and actual value are formatted the same way as in the
                        // barograph branch, so messages look alike for both device kinds.
                        double tolerance = Requirement.AverageBarometricError10hPa.GetSetPointTolerance(cycle1, this);
                        string allowableValue = PLUS_MINUS + DecimalDigitsRound.GetBindingValue(tolerance, roundDigits, unit, false);
                        string maxActual = DecimalDigitsRound.GetBindingValue(resultActual, roundDigits, unit, true);

                        string str = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_POINT_TOLERANCE_MAXERROR"),
                                                   LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_AVERAGEBAROMETRICERROR10HPA"),
                                                   GetCalItemSettingTxt(TestItemOfBarometricErrorWithCode, true),
                                                   LanguageHelper.Instance.GetString("LANG_UUT_POINT"),// "點",
                                                   setpoint,
                                                   LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"),// "允許值",
                                                   allowableValue,
                                                   LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"),// "實際最大值",
                                                   maxActual);
                        noPassContentStringBuilder.AppendLine(str);
                    }
                }


                bool resultOfRoundTrip = true;
                // The first cycle is marked passed when the requirement check succeeded for it.
                if (result && resultOfRoundTrip)
                {
                    cycle1.Passed = true;
                }

                // A point passes only when every round trip in its list has Passed true, which
                // includes cycles other than the first.
                if (resultItem.SetPointDataList.All(r => r.Passed == true))
                {
                    resultItem.Passed = true;
                }
            }

            // The item passes only when all points passed. An empty SetPointResult makes All true
            // and so yields Pass.
            if (this.SetPointResult.All(r => r.Passed == true))
            {
                isPass = true;
                this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.Pass;
            }

            return isPass;
        }

        #endregion


        #region 補正值 (3、3.1)

        /// <summary>
        /// 補正值
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSupplementaryCorrectionValue
        {
            get
            {
                // Status of the supplementary correction value item. TestItemStatusList drops it
                // for barographs, and Calculate skips its check for the barograph requirement.
                return _TestItemOfSupplementaryCorrectionValue;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfSupplementaryCorrectionValue, value, () => TestItemOfSupplementaryCorrectionValue);
            }
        }

        /// <summary>
        /// 補正值 (含代碼)
        /// </summary>
        public TestResultItemWithBool TestItemOfSupplementaryCorrectionValueWithCode
        {
            get
            {
                // New object each read, used only to supply the item's code text for messages.
                return new TestResultItemWithBool("BarometerSupplementaryCorrectedValue")
                {
                    TestItemStatus = this.TestItemOfSupplementaryCorrectionValue
                };
            }
        }

        /// <summary>
        /// 是否進行補正值檢查
        /// </summary>
        public bool IsCheckSupplementaryCorrectionValue
        {
            get
            {
                // Set by InitialCalibrationItems: true when the item is selected for calibration,
                // false when a fixed status was chosen.
                return _IsCheckSupplementaryCorrectionValue;
            }
            set
            {
                SetPropertyValue(ref _IsCheckSupplementaryCorrectionValue, value, () => IsCheckSupplementaryCorrectionValue);
            }
        }

        /// <summary>
        /// 補正值測試結果
        /// </summary>
        public AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult SupplementaryCorrectionValueResult
        {
            get
            {
                // Holds five reading points built by InitilizeProfile; null when the profile item
                // is unchecked.
                return _SupplementaryCorrectionValueResult;
            }
            set
            {
                SetPropertyValue(ref _SupplementaryCorrectionValueResult, value, () => SupplementaryCorrectionValueResult);
            }
        }

        /// <summary>
        /// 補正值
        /// </summary>
        public double SupplementaryCorrectionValue
        {
            get
            {
                return _SupplementaryCorrectionValue;
            }
            set
            {
                // The string is formatted with the device's decimal digits, but unlike
                // TemperatureCoefficient the stored double is not replaced by the formatted
                // figure.
                SupplementaryCorrectionValueString = DoubleValueToStringValue(value, this.UUTDecimalDigits);

                SetPropertyValue(ref _SupplementaryCorrectionValue, value, () => SupplementaryCorrectionValue);
            }
        }

        public string SupplementaryCorrectionValueString
        {
            get
            {
                return _SupplementaryCorrectionValueString;
            }
            set
            {
                SetPropertyValue(ref _SupplementaryCorrectionValueString, value, () => SupplementaryCorrectionValueString);
            }
        }

        /// <summary>
        /// 檢查補正值
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        public bool DoSupplementaryCorrectionValueCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // Returns true untouched when the item is not calibrated, unknown, or hidden in the
            // profile.
            bool isPass = true;

            if (this.TestItemOfSupplementaryCorrectionValue == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfSupplementaryCorrectionValue == CalibrationRecordTestItemStatus.Unknown)
                return isPass;

            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;
            if (!profile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem)
                return isPass;

            // Result and status start as failed and are raised to Pass only by a successful check.
            isPass = false;
            this.SupplementaryCorrectionValueResult.Passed = false;
            this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.UnPass;

            // Derives the correction figures from the five reading points before the requirement
            // reads them.
            this.SupplementaryCorrectionValueResult.Calculate();

            AneroidBarometerInfo UUT = this.UUTInfo as AneroidBarometerInfo;

            int roundDigits = UUTDecimalDigits;
            string unit = UUT.Range.Down.SUnit;
            double actual;
            // The requirement entry for this device type judges the calculated result and returns
            // the measured figure for the message.
            bool result = Requirement.SupplementaryCorrectionValue.Check(SupplementaryCorrectionValueResult, this, out actual);
            if (!result && noPassContentStringBuilder != null)
            {
                double tolerance = Requirement.SupplementaryCorrectionValue.GetSetPointTolerance(SupplementaryCorrectionValueResult, this);
                // Printed with the device's own digits, matching the indication error messages
                // rather than the temperature coefficient ones.
                string allowableValue = DecimalDigitsRound.GetBindingValue(tolerance, roundDigits, unit, false);
                string maxError = DecimalDigitsRound.GetBindingValue(actual, roundDigits, unit, false);

                string str = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_TOLERANCE_MAXERROR"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SUPPLEMENTARY_CORRECTEDVALUE"),
                                            GetCalItemSettingTxt(TestItemOfSupplementaryCorrectionValueWithCode, true),
                                            LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"),// "允許值",
                                            allowableValue,
                                            LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"),// "實際最大值",
                                            maxError);
                noPassContentStringBuilder.AppendLine(str);
            }

            if (result)
            {
                isPass = true;
                this.SupplementaryCorrectionValueResult.Passed = true;
                this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.Pass;
            }

            return isPass;
        }

        #endregion

        #region 以時盤差為判定檢定結果

        /// <summary>
        /// 示值誤差
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfBarometricError = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 檢查氣壓示值誤差
        /// </summary>
        bool _IsCheckBarometricError = false;

        #endregion
        /// <summary>
        /// SetPoint Data
        /// </summary>
        ObservableCollection<AneroidBarometerSetPointFinalResult> _SetPointResult = null;
        /// <summary>
        /// 計算方式
        /// </summary>
        CalculationMethod _CalculationMethod = CalculationMethod.Default;

        /// <summary>
        /// 補正值
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 檢查補正值
        /// </summary>
        bool _IsCheckSupplementaryCorrectionValue = false;

        /// <summary>
        /// 補正值測試結果
        /// </summary>
        AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult _SupplementaryCorrectionValueResult = null;

        /// <summary>
        /// NaN marks "no value yet"; Clear and ClearTestItemData restore it.
        /// </summary>
        double _SupplementaryCorrectionValue = double.NaN;
        string _SupplementaryCorrectionValueString = string.Empty;

        /// <summary>
        /// Temperature Coefficient Result
        /// </summary>
        AneroidBarometerTemperatureCoefficientSetPointFinalResult _TemperatureCoefficientResult = null;

        /// <summary>
        /// 溫度系數影響值檢查結果
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfTemperatureCoefficientValue = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// Starts as NaN; InitilizeProfile sets it to the manual profile value or to 0.0.
        /// </summary>
        double _TemperatureCoefficient = double.NaN;
        string _TemperatureCoefficientString = string.Empty;

        /// <summary>
        /// 溫度系數
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 檢查溫度系數
        /// </summary>
        bool _IsCheckTemperatureCoefficient = false;



        #region Constructor

        /// <summary>
        /// 建構
        /// </summary>
        public JJG272_2024_TestData()
            : base()
        {
            // Initialize returns at once when UUTInfo is null, so a parameterless instance builds
            // nothing until it is initialized again.
            Initialize();
        }

        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="profile"></param>
        public JJG272_2024_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile)
            : base(uutInfo, profile)
        {
            // Initialize runs with the given device info and profile, so a new instance has its
            // set point structures ready.
            Initialize();
        }

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // Without device info there is no resolution to derive digits from, so nothing is set
            // up.
            if (this.UUTInfo == null)
                return;

            Clear();
            // The device's digits follow its resolution; the reference readings get one digit
            // more.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(this.FullDUTInfo.Resolution);
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            // Builds the structures after Clear. InitilizeProfile(bool) may recompute
            // UUTDecimalDigits when the barometric error item is checked.
            InitilizeProfile();
        }

        /// <summary>
        /// 清除測試資料
        /// </summary>
        public override void Clear()
        {
            // Puts the overall result back to InCalibration and empties the failure text before
            // any per-item data is cleared.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;
            // With no profile, every non-null result is cleared. With a profile, only items whose
            // IsChecked flag is set are cleared.
            bool hasProfile = profile != null;

            // 溫度系數
            if (TemperatureCoefficientResult != null &&
                (!hasProfile || profile.TestItemOfTemperatureCoefficient.IsChecked))
            {
                TemperatureCoefficientResult.ClearTestData();
                // The coefficient goes back to NaN, the "no value" state, through its setter,
                // which also refreshes the string. The string is then set empty explicitly.
                TemperatureCoefficient = double.NaN;
                TemperatureCoefficientString = string.Empty;
            }

            // 示值誤差
            if (SetPointResult != null &&
                (!hasProfile || profile.TestItemOfBarometricError.IsChecked))
            {
                // Clears each point's test data but keeps the point structure, cycles and Previous
                // links built by InitilizeProfile.
                foreach (AneroidBarometerSetPointFinalResult result in SetPointResult)
                    result.ClearTestData();
            }

            // 補正值
            if (SupplementaryCorrectionValueResult != null &&
                (!hasProfile || profile.TestItemOfSupplementaryCorrectionValue.IsChecked))
            {
                // Same reset for the supplementary correction value: data cleared, value NaN, text
                // empty.
                SupplementaryCorrectionValueResult.ClearTestData();
                SupplementaryCorrectionValue = double.NaN;
                SupplementaryCorrectionValueString = string.Empty;
            }
        }

        /// <summary>
        /// 清除指定測項的測試資料
        /// </summary>
        /// <param name="testItemID">測項代碼</param>
        public void ClearTestItemData(string testItemID)
        {
            // The codes match the ones used by the WithCode objects and InitialCalibrationItems.
            // An unknown code does nothing, and a null testItemID throws on Equals.
            if (testItemID.Equals("TemperatureCoefficient"))
            {
                if (TemperatureCoefficientResult != null)
                {
                    // Besides clearing data, this path zeroes the reference correction on the high
                    // and low points, which Clear leaves as they are.
                    TemperatureCoefficientResult.ClearTestData();

                    if (TemperatureCoefficientResult.HighSetPointData != null)
                        TemperatureCoefficientResult.HighSetPointData.RefCorrection = 0d;

                    if (TemperatureCoefficientResult.LowSetPointData != null)
                        TemperatureCoefficientResult.LowSetPointData.RefCorrection = 0d;
                }

                // Reset even when no result object exists, so the field always returns to "no
                // value".
                TemperatureCoefficient = double.NaN;
                TemperatureCoefficientString = string.Empty;
            }
            else if (testItemID.Equals("ReadingError"))
            {
                if (SetPointResult != null)
                {
                    foreach (AneroidBarometerSetPointFinalResult result in SetPointResult)
                    {
                        // For indication error, each point is cleared and both the ascending and
                        // descending reading of every cycle get a zero reference correction.
                        result.ClearTestData();

                        if (result.SetPointDataList != null)
                        {
                            foreach (RoundTripAneroidBarometerSetPointData detailData in result.SetPointDataList)
                            {
                                if (detailData.AscSetPointData != null)
                                    detailData.AscSetPointData.RefCorrection = 0d;

                                if (detailData.DescSetPointData != null)
                                    detailData.DescSetPointData.RefCorrection = 0d;
                            }
                        }
                    }
                }
            }
            else if (testItemID.Equals("BarometerSupplementaryCorrectedValue"))
            {
                if (SupplementaryCorrectionValueResult != null)
                {
                    // Every reading point of the supplementary correction also gets its reference
                    // correction zeroed.
                    SupplementaryCorrectionValueResult.ClearTestData();

                    if (SupplementaryCorrectionValueResult.SetPointDataList != null)
                    {
                        foreach (AneroidBarometerSupplementaryCorrectionValueSetPointData subItem in SupplementaryCorrectionValueResult.SetPointDataList)
                            subItem.RefCorrection = 0d;
                    }
                }

                SupplementaryCorrectionValue = double.NaN;
                SupplementaryCorrectionValueString = string.Empty;
            }
        }

        /// <summary>
        /// 檢查資料是否完整
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // When every item is NotCalibration there is nothing to record, so the data counts as
            // invalid.
            int notCalibrationCount = this.TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (this.TestItemStatusList.Count == notCalibrationCount)
                return false;

            // 外觀檢查不通過時，不需要其他測試資料
            if (!GetIsVisualTestItemPass())
                return true;

            // Past the visual gate, the profile is used without a null check, so it must be an
            // AneroidBarometerCalibrationProfile.
            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;

            // An item is validated only if it is shown, not NotCalibration, and has a result
            // object. A null result is skipped rather than treated as invalid.
            if (profile.TestItemOfTemperatureCoefficient.IsShowTestItem &&
                this.TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.NotCalibration &&
                TemperatureCoefficientResult != null)
            {
                if (!TemperatureCoefficientResult.ValidData())
                    return false;
            }

            if (profile.TestItemOfBarometricError.IsShowTestItem &&
                this.TestItemOfBarometricError != CalibrationRecordTestItemStatus.NotCalibration &&
                SetPointResult != null)
            {
                // A single invalid point makes the whole data invalid, and the scan stops at the
                // first one.
                foreach (AneroidBarometerSetPointFinalResult result in SetPointResult)
                {
                    if (!result.ValidData())
                        return false;
                }
            }

            if (profile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem &&
                this.TestItemOfSupplementaryCorrectionValue != CalibrationRecordTestItemStatus.NotCalibration &&
                SupplementaryCorrectionValueResult != null)
            {
                if (!SupplementaryCorrectionValueResult.ValidData())
                    return false;
            }

            // Reached only when every shown, calibrated item has valid data.
            return true;
        }

        /// <summary>
        /// 檢查結果判定檢查
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {

            // Requirement is chosen by comparing against the known type instances. For any other
            // type, Requirement keeps whatever value it had before.
            SubDUTTypeBase measureType = this.FullDUTInfo.AneroidBarometerType;
            if (measureType == AneroidBarometerType.GeneralAneroidBarometer)
                Requirement = JJG272_2024_TestDataRequirement.GeneralAneroidBarometer;
            else if (measureType == AneroidBarometerType.PreciseAneroidBarometer)
                Requirement = JJG272_2024_TestDataRequirement.PreciseAneroidBarometer;
            else if (measureType == AneroidBarometerType.HighlandAneroidBarometer)
                Requirement = JJG272_2024_TestDataRequirement.HighlandAneroidBarometer;
            else if (measureType == AneroidBarometerType.DiaryAneroidBarograph)
                Requirement = JJG272_2024_TestDataRequirement.AneroidBarograph;
            else if (measureType == AneroidBarometerType.WeeklyAneroidBarograph)
                Requirement = JJG272_2024_TestDataRequirement.AneroidBarograph;

            // A global method other than Default overrides the aneroid-specific setting. With
            // Default, the aneroid barometer setting is used.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Default ?
                                     GlobalParam.Instance.AneroidBarometer.CalculationMethod :
                                     GlobalParam.Instance.CalculationMethod;

            // One builder collects every failure line across all checks; it becomes NoPassContent.
            StringBuilder stringBuilder = new StringBuilder();

            DoAppearanceCheck(ref stringBuilder);
            DoOtherCheck(ref stringBuilder);
            // With the coefficient item NotCalibration, only the value check runs, so
            // TestItemOfTemperatureCoefficientValue is still decided and still counts in IsPass.
            if (this.TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.NotCalibration)
            {
                DoTemperatureCoefficientCheck(ref stringBuilder);
            }
            else
            {
                DoTemperatureCoefficientValueCheck(ref stringBuilder);
            }
            // The indication error check runs for every device type.
            DoBarometricErrorCheck(ref stringBuilder);

            // Barographs have no supplementary correction step, consistent with TestItemStatusList
            // dropping that status.
            if (Requirement != JJG272_2024_TestDataRequirement.AneroidBarograph)
            {
                DoSupplementaryCorrectionValueCheck(ref stringBuilder);
            }

            NoPassContent = stringBuilder.ToString();
            // The overall verdict is derived from the item statuses the checks just set, not from
            // their return values.
            this.TestResult = IsPass();

            return (TestResult == CalibrationRecordTestItemStatus.Pass) ? true : false;
        }

        /// <summary>
        /// 判斷是否通過
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // NotCalibration counts as passing. For example, statuses Pass, Pass, NotCalibration,
            // Pass, Pass, Pass give Pass, while any UnPass, InCalibration or Unknown gives UnPass.
            return this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ?
                   CalibrationRecordTestItemStatus.Pass :
                   CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 不通過項目列表字串
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Whatever the last Calculate wrote; empty after Clear.
            return NoPassContent;
        }

        /// <summary>
        /// 資料對應
        /// </summary>
        public override void DataMapping()
        {
            // Bind the testdata object
            if (TemperatureCoefficientResult != null)
            {
                // Points every nested result and data object back at this instance, because their
                // calculations reach the test data through TestData.
                TemperatureCoefficientResult.TestData = this;
                if (TemperatureCoefficientResult.SetPointDataList != null)
                {
                    foreach (AneroidBarometerTemperatureCoefficientSetPointData detailData in TemperatureCoefficientResult.SetPointDataList)
                    {
                        detailData.TestData = this;
                    }
                }
            }

            if (SetPointResult != null)
            {
                foreach (AneroidBarometerSetPointFinalResult result in SetPointResult)
                {
                    result.TestData = this;

                    // Each point's SetPointDataList is iterated without a null check, so it must
                    // exist for every point.
                    foreach (RoundTripAneroidBarometerSetPointData detailData in result.SetPointDataList)
                    {
                        detailData.TestData = this;

                        if (detailData.AscSetPointData != null)
                            detailData.AscSetPointData.TestData = this;

                        if (detailData.DescSetPointData != null)
                            detailData.DescSetPointData.TestData = this;
                    }
                }
            }

            if (SupplementaryCorrectionValueResult != null)
            {
                SupplementaryCorrectionValueResult.TestData = this;
                if (SupplementaryCorrectionValueResult.SetPointDataList != null)
                {
                    foreach (AneroidBarometerSupplementaryCorrectionValueSetPointData detailData in SupplementaryCorrectionValueResult.SetPointDataList)
                    {
                        detailData.TestData = this;
                    }
                }
            }
        }

        #region SetPoint Data Assignment

        /// <summary>
        /// 資料轉換
        /// </summary>
        public override void AssignmentData()
        {
            #region Assignment Calibration Data

            AneroidBarometerInfo item = this.UUTInfo as AneroidBarometerInfo;
            // A zero estimated accuracy is replaced with the global default before any set point
            // data is assigned.
            if (item.EstimatedAccuracy == 0d)
                item.EstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;


            double ManualInputTemperatureCoefficient = double.NaN;
            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;
            if (profile != null)
            {
                // A parsable TemperatureCoefficientString is written to the profile's manual
                // coefficient, which DoTemperatureCoefficientCheck reads when manual input is on.
                // An unparsable string leaves the profile value unchanged.
                if (Double.TryParse(this.TemperatureCoefficientString, out ManualInputTemperatureCoefficient))
                {
                    profile.TemperatureCoefficient = ManualInputTemperatureCoefficient;
                }
            }

            if (TemperatureCoefficientResult != null && TemperatureCoefficientResult.SetPointDataList != null)
            {
                foreach (AneroidBarometerTemperatureCoefficientSetPointData subItem in TemperatureCoefficientResult.SetPointDataList)
                {
                    if (subItem != null)
                    {
                        // Each temperature point converts its own entered values; null entries are
                        // skipped.
                        subItem.AssignmentData();
                    }
                }
            }

            // Set Point Data
            if (SetPointResult != null)
            {
                foreach (AneroidBarometerSetPointFinalResult result in SetPointResult)
                {
                    foreach (RoundTripAneroidBarometerSetPointData detailData in result.SetPointDataList)
                    {
                        // Both directions of every cycle at every point are assigned; a missing
                        // direction is skipped.
                        if (detailData.AscSetPointData != null)
                            detailData.AscSetPointData.AssignmentData();

                        if (detailData.DescSetPointData != null)
                            detailData.DescSetPointData.AssignmentData();
                    }
                }
            }

            // 補正值
            if (SupplementaryCorrectionValueResult != null && SupplementaryCorrectionValueResult.SetPointDataList != null)
            {
                foreach (AneroidBarometerSupplementaryCorrectionValueSetPointData subItem in SupplementaryCorrectionValueResult.SetPointDataList)
                {
                    if (subItem != null)
                    {
                        // The five supplementary correction reading points are assigned the same
                        // way, skipping nulls.
                        subItem.AssignmentData();
                    }
                }
            }

            #endregion
        }

        #endregion

        #region Get Single SetPoint Tolerance

        /// <summary>
        /// 取得單一點之容差
        /// </summary>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // No single-point tolerance is offered for this data; every point gets NaN.
            return Double.NaN;
        }

        /// <summary>
        /// 初始化指定檢定點
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {

        }

        #endregion

        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            // Only data of this same type can be imported; anything else is ignored.
            JJG272_2024_TestData dataOfOtherItem = testdata as JJG272_2024_TestData;
            if (dataOfOtherItem == null)
                return;

            // Assigning through the properties shares the other record's code-bearing objects with
            // this one. The setters then reverse-bind them, so their statuses drive this record's
            // appearance and other status fields.
            this.TestItemOfAppearanceCheckWithCode = dataOfOtherItem.TestItemOfAppearanceCheckWithCode;
            this.TestItemOfOtherCheckWithCode = dataOfOtherItem.TestItemOfOtherCheckWithCode;
        }

        /// <summary>
        /// 特殊邏輯，使用時機:在獨立資料庫需要重新建構資料，與InitilizeProfile配合使用
        /// </summary>
        /// <param name="isInitilizeRefValue">是否重新裝填標準件資料</param>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Without an aneroid profile nothing is built, and previously built results stay as
            // they are.
            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;
            if (profile == null)
                return;

            #region 溫度系數影響值

            if (profile.TestItemOfTemperatureCoefficient.IsChecked)
            {
                // Temperature Coefficient Test data
                CalibrationPointInfo highCalibrationPoint = new CalibrationPointInfo(profile.HighTemperatureSetPoint);
                highCalibrationPoint.Unit = AneroidBarometerInfo.DefaultTemperatureUnitString;

                CalibrationPointInfo lowCalibrationPoint = new CalibrationPointInfo(profile.LowTemperatureSetPoint);
                lowCalibrationPoint.Unit = AneroidBarometerInfo.DefaultTemperatureUnitString;


                AneroidBarometerTemperatureCoefficientSetPointData highSetPointData = new AneroidBarometerTemperatureCoefficientSetPointData(this, highCalibrationPoint);
                highSetPointData.RefCorrection = 0d;

                AneroidBarometerTemperatureCoefficientSetPointData lowSetPointData = new AneroidBarometerTemperatureCoefficientSetPointData(this, lowCalibrationPoint);
                lowSetPointData.RefCorrection = 0;

                // Passed to the result so it knows whether the low temperature point comes first.
                bool isDown2Up = profile.IsLowTemperatureFirst;

                this.TemperatureCoefficientResult = new AneroidBarometerTemperatureCoefficientSetPointFinalResult(this, highSetPointData, lowSetPointData, isDown2Up);
                
                // Gives the high and low points their display sequence numbers.
                Core.Services.SequencingService.SetCollectionSequence(TemperatureCoefficientResult.SetPointDataList);
                // The coefficient starts at the manual profile value when manual input is on, and
                // at 0.0 otherwise.
                if (profile.IsManualInputTemperatureCoefficient)
                    this.TemperatureCoefficient = profile.TemperatureCoefficient;
                else 
                    this.TemperatureCoefficient = 0.0d;
            }
            #endregion

            #region 示值誤差

            if (profile.TestItemOfBarometricError.IsChecked)
            {
                #region Set Point Data

                // A fresh collection replaces any earlier one, so rebuilding discards old point
                // data.
                SetPointResult = new ObservableCollection<AneroidBarometerSetPointFinalResult>();

                if (profile.Points != null)
                {
                    for (int setpointIdx = 0; setpointIdx < profile.Points.Count; setpointIdx++)
                    {
                        AneroidBarometerSetPointFinalResult spItem = new AneroidBarometerSetPointFinalResult(this);
                        spItem.CalibrationPoint = profile.Points[setpointIdx];

                        // 取得前一點
                        AneroidBarometerSetPointFinalResult prevSetPoint = SetPointResult.LastOrDefault();

                        // Each point gets profile.Cycles round trips, each pairing an ascending
                        // and a descending reading at the same calibration point, numbered from 1.
                        for (int i = 0; i < profile.Cycles; i++)
                        {
                            AneroidBarometerSetPointData ascItem = new AneroidBarometerSetPointData(this, spItem.CalibrationPoint);
                            ascItem.RefCorrection = 0d;
                            AneroidBarometerSetPointData descItem = new AneroidBarometerSetPointData(this, spItem.CalibrationPoint);
                            descItem.RefCorrection = 0d;

                            RoundTripAneroidBarometerSetPointData rtItem = new RoundTripAneroidBarometerSetPointData(this, ascItem, descItem);
                            rtItem.CycleIndex = i + 1;
                            rtItem.SetPoint = spItem.CalibrationPoint.SetPoint;
                            rtItem.CalibrationPoint = spItem.CalibrationPoint;

                            if (prevSetPoint != null)
                                rtItem.Previous = prevSetPoint.SetPointDataList[i];

                            spItem.SetPointDataList.Add(rtItem);
                        }

                        SetPointResult.Add(spItem);
                    }

                    // Numbers the points and, separately, the first cycle of each point, which are
                    // the rows DoBarometricErrorCheck judges.
                    Core.Services.SequencingService.SetCollectionSequence(SetPointResult);
                    Core.Services.SequencingService.SetCollectionSequence(SetPointResult.Select(r => r.CycleData1).ToList());
                }

                #endregion


                AneroidBarometerInfo equip = this.UUTInfo as AneroidBarometerInfo;
                // The estimated accuracy is reset to the global default every time the structures
                // are rebuilt, overriding any earlier device value.
                equip.EstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;

                // Device digits are recomputed from resolution times estimated accuracy, rounded
                // to 7 decimals to drop floating-point noise, and override the digits set in
                // Initialize. The reference digits stay one higher.
                this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(equip.Resolution * equip.EstimatedAccuracy, 7));
                this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            }
            #endregion

            #region 補正值

            if (profile.TestItemOfSupplementaryCorrectionValue.IsChecked)
            {
                SupplementaryCorrectionValueResult = new AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult(this);
                SupplementaryCorrectionValueResult.SetPointDataList = new ObservableCollection<AneroidBarometerSupplementaryCorrectionValueSetPointData>();

                // Exactly five reading points are spaced by the profile's reading interval. An
                // interval of 2 gives set points 2, 4, 6, 8 and 10.
                for (int i = 0; i < 5; i++)
                {
                    double sp = (i + 1) * profile.ReadingInterval;
                    CalibrationPointInfo calibrationPoint = new CalibrationPointInfo(sp);
                    // The display text of each point is the plain ToString of its set point.
                    calibrationPoint.BindingSetPoint = sp.ToString();

                    AneroidBarometerSupplementaryCorrectionValueSetPointData setPointData = new AneroidBarometerSupplementaryCorrectionValueSetPointData(this, calibrationPoint);
                    setPointData.RefCorrection = 0;

                    SupplementaryCorrectionValueResult.SetPointDataList.Add(setPointData);
                }
                Core.Services.SequencingService.SetCollectionSequence(SupplementaryCorrectionValueResult.SetPointDataList);
            }
            #endregion
        }

        /// <summary>
        /// 初始待校件的校驗設定 (from template 或 from record)
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Called from the base contract as a non-new record, so statuses that already hold
            // Pass or UnPass are kept.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始待校件的校驗設定 (from template 或 from record)
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;
            if (profile == null)
                return;

            // 1. 外觀檢查&其他檢查
            CalibrationItem item = null;
            // Appearance and other checks always take their settings from the list, whatever the
            // profile flags are.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            TestItemOfOtherCheckWithCode.Initialize(calItemsSetting);

            // 2. 溫度系數
            if (profile.TestItemOfTemperatureCoefficient.IsChecked)
            {
                // The first setting with the matching code is used. A missing code leaves both the
                // check flag and the status unchanged.
                item = calItemsSetting.Where(t => t.Code == "TemperatureCoefficient").FirstOrDefault();
                if (item != null)
                {
                    // Selected for calibration: the item is marked to be checked and its status is
                    // reset to InCalibration, either for a new record or when no Pass/UnPass
                    // verdict exists yet.
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        this.IsCheckTemperatureCoefficient = true;
                        if (isNew ||
                            (this.TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.Pass &&
                             this.TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.UnPass)) // bug: [工作站]檢定結果重新執行後，測項情形異常
                        {
                            this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckTemperatureCoefficient = false;
                        // Any other selection turns off checking and copies the selected status,
                        // such as NotCalibration, straight into the item.
                        this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }

            // 3. 示值誤差
            if (profile.TestItemOfBarometricError.IsChecked)
            {
                // Same rule for indication error, keyed by its code.
                item = calItemsSetting.Where(t => t.Code == "ReadingError").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        this.IsCheckBarometricError = true;
                        if (isNew ||
                            (this.TestItemOfBarometricError != CalibrationRecordTestItemStatus.Pass &&
                             this.TestItemOfBarometricError != CalibrationRecordTestItemStatus.UnPass)) // bug: [工作站]檢定結果重新執行後，測項情形異常
                        {
                            this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckBarometricError = false;
                        this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }

            // 4. 補正值
            if (profile.TestItemOfSupplementaryCorrectionValue.IsChecked)
            {
                // Same rule for the supplementary correction value, keyed by its code.
                item = calItemsSetting.Where(t => t.Code == "BarometerSupplementaryCorrectedValue").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        this.IsCheckSupplementaryCorrectionValue = true;
                        if (isNew ||
                            (this.TestItemOfSupplementaryCorrectionValue != CalibrationRecordTestItemStatus.Pass &&
                             this.TestItemOfSupplementaryCorrectionValue != CalibrationRecordTestItemStatus.UnPass)) // bug: [工作站]檢定結果重新執行後，測項情形異常
                        {
                            this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckSupplementaryCorrectionValue = false;
                        this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }
        }

        public override void InitializeTestTimer()
        {
            // Starts the overall timer and clears the finish time.
            this.StartTestDate = DateTime.Now;
            this.FinishTestDate = null;

            AneroidBarometerCalibrationProfile profile = this.Profile as AneroidBarometerCalibrationProfile;

            // Temperature Coefficient Result
            if (profile.TestItemOfTemperatureCoefficient.IsChecked)
            {
                foreach (AneroidBarometerTemperatureCoefficientSetPointData result in TemperatureCoefficientResult.SetPointDataList)
                {
                    result.StartTestDate = result.FinishTestDate = null;
                    result.TestElapsedTime = string.Empty;
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> rData = new ObservableCollection<SingleGroupRepeatabiletyData>();

            AneroidBarometerCalibrationProfile calProfile = this.Profile as AneroidBarometerCalibrationProfile;
            // Without an aneroid profile, or with indication error unchecked, an empty collection
            // is returned.
            if (calProfile == null || !calProfile.TestItemOfBarometricError.IsChecked)
                return rData;

            // Exact double equality picks the point. When none matches, the first point is used
            // instead, so the data may belong to a different set point than requested.
            AneroidBarometerSetPointFinalResult results = SetPointResult.Where(t => t.CalibrationPoint.SetPoint == setpoint).FirstOrDefault();
            if (results == null)
            {
                results = SetPointResult.FirstOrDefault();
            }

            // Target unit for the values; each reading is converted from the device range unit
            // into it.
            Unit unit = Unit.GetUnit(uncertaintyUnit);
            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
            string srcUnit = uut.Range.Unit.ToString();

            // Two readings per cycle, ascending and descending. With 3 cycles the group expects 6
            // values.
            int totalCount = this.Profile.Cycles * 2;
            SingleGroupRepeatabiletyData result1 = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, totalCount, UUTDecimalDigits);
            result1.Datas = new ObservableCollection<SetPointDataValue>();

            TypeAComponentDataSource type = TypeAComponentDataSource.Parse(dataSourceTypeID);

            // From Reference Data
            foreach (RoundTripAneroidBarometerSetPointData rr in results.SetPointDataList)
            {
                // FromData takes the device indications with device digits; FromRefData takes the
                // reference indications with reference digits. Any other source adds no values.
                if (type == TypeAComponentDataSource.FromData)
                {
                    result1.Datas.Add(new SetPointDataValue()
                                      {
                                          DecimalDigits = UUTDecimalDigits,
                                          Value = Pressure.ConvertTo(new Pressure(rr.AscSetPointData.DUTIndication, srcUnit), unit).P
                                      });
                    result1.Datas.Add(new SetPointDataValue()
                                      {
                                          DecimalDigits = UUTDecimalDigits,
                                          Value = Pressure.ConvertTo(new Pressure(rr.DescSetPointData.DUTIndication, srcUnit), unit).P
                                      });
                }
                else if (type == TypeAComponentDataSource.FromRefData)
                {
                    result1.Datas.Add(new SetPointDataValue()
                                      {
                                          DecimalDigits = ReferenceDecimalDigits,
                                          Value = Pressure.ConvertTo(new Pressure(rr.AscSetPointData.RefIndication, srcUnit), unit).P
                                      });
                    result1.Datas.Add(new SetPointDataValue()
                                      {
                                          DecimalDigits = ReferenceDecimalDigits,
                                          Value = Pressure.ConvertTo(new Pressure(rr.DescSetPointData.RefIndication, srcUnit), unit).P
                                      });
                }
            }

            // Always exactly one group is returned, even if it holds no values.
            rData.Add(result1);

            return rData;
        }

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Returns the model ID of the first point regardless of the item type or set point
            // passed in, or null when there are no points.
            return this.SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            Cal2.MetrologyBase.PressureRange ppu;
            // If the device range string does not parse, no uncertainty is applied at all.
            if (!Cal2.MetrologyBase.PressureRange.TryParse(UUTInfo.UUTRangeStr, out ppu))
            {
                return;
            }

            ObservableCollection<AneroidBarometerSetPointFinalResult> resultData = this.SetPointResult;

            if (uRecord != null)
            {
                foreach (AneroidBarometerSetPointFinalResult item in resultData)
                {
                    // Evaluation points are matched by exact set point equality; unmatched points
                    // keep their previous uncertainty.
                    SetPointEvaluationData esult = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (esult != null)
                    {
                        Pressure p = new Pressure(esult.ExpandedUncertainty, esult.UncertaintyUnit);
                        // The expanded uncertainty is converted from its own unit into the range
                        // unit and stored with its coverage factor and the model ID used.
                        item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(p, ppu.Unit), esult.InclusionFactor, "");
                        item.UncertaintyModelID = esult.EvaluationModel.ID;
                    }
                }

                // The device-level uncertainty shown is the largest one among the points that have
                // a value. For example, 0.2 and 0.5 give 0.5.
                SetPointUncertainty udata = resultData.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (udata != null)
                {
                    this.UUTInfo.Uncertainty = udata.UncertaintyString;
                    this.UUTInfo.EUncertainty = udata.EUncertaintyString;
                }
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Each indication error point is offered as a result point; null when SetPointResult
            // is null.
            return this.SetPointResult?.Select(t => t as SetPointDataBase)?.ToList();
        }

        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (SetPointDataBase item in udics.Keys)
                {
                    // Only keys that are indication error points are applied; other key types are
                    // ignored.
                    AneroidBarometerSetPointFinalResult resultOfPoint = item as AneroidBarometerSetPointFinalResult;
                    if (resultOfPoint != null)
                    {
                        resultOfPoint.Uncertainty = udics[item];
                    }
                }

                // As in the other overload, the largest point uncertainty becomes the device's
                // uncertainty strings; without any, the strings are left as they are.
                SetPointUncertainty udata = this.SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (udata != null)
                {
                    this.UUTInfo.Uncertainty = udata.UncertaintyString;
                    this.UUTInfo.EUncertainty = udata.EUncertaintyString;
                }
            }
        }

        #region Historical Error

        /// <summary>
        /// 取得歷史誤差資料 [2017/09/13]
        /// </summary>
        /// <param name="record">檢定紀錄</param>
        /// <returns>Dictionary<測項類型, List<歷史誤差值>></returns>
        public override Dictionary<HistoricalError.TestItemType, List<HistoricalError.HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical errors are drawn from the indication error points only.
            return GetHistoricalErrorDataInternal(record, this.SetPointResult);
        }


        /// <summary>
        /// 取得支援的測項類型
        /// </summary>
        /// <returns></returns>
        protected override List<HistoricalError.TestItemType> GetTestItemType()
        {
            List<HistoricalError.TestItemType> list = base.GetTestItemType();
            // Adds barometric error and temperature coefficient to the item types the base
            // provides.
            list.Add(HistoricalError.TestItemType.BarometricError);
            list.Add(HistoricalError.TestItemType.TemperatureCoefficient);
            return list;
        }

        /// <summary>
        /// 取得量測系統給出的誤差
        /// </summary>
        /// <param name="dataBase"></param>
        /// <returns></returns>
        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            AneroidBarometerSetPointFinalResult setPointData = dataBase as AneroidBarometerSetPointFinalResult;
            if (setPointData != null)
                return new ErrorResult(setPointData.MaxReadingError, setPointData.MaxReadingErrorPercent);
            // Anything that is not an indication error point yields an ErrorResult built from NaN.
            return (ErrorResult)Double.NaN;
        }


        protected override ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            AneroidBarometerSetPointFinalResult setPointData = dataBase as AneroidBarometerSetPointFinalResult;
            if (setPointData != null)
                return new ErrorResult(setPointData.MaxHysteresisError, setPointData.MaxHysteresisErrorPercent);
            return (ErrorResult)Double.NaN;
        }

        #endregion
    }
}
