/*
 * Checks a temperature indicator's calibration results at its copper, zinc, aluminum and antimony
 * set points, and gives four result items a pass or fail status: reading error, hysteresis error,
 * data difference and stability. AssignmentData turns the edited last-copper text into a number,
 * IsValidData checks that number, and CalculateFinalError runs the four calculations in a fixed
 * order. The reading-error step must run first, because the stability step compares the copper
 * certified value it stores against LastCopperPointValue. Each failing check appends a localized
 * line to the StringBuilder passed in, and a null builder makes every calculation return without
 * writing anything.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.STDSTC;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable()]
    public class JJG75_1995_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        /// <summary>
        /// Names the concrete set-point data type this item works with; the type is fixed and does
        /// not depend on the test data.
        /// </summary>
        public override System.Type SetPointDataReflectionType
        {
            get
            {
                return typeof(SetPointData.Temperatures.STDSTCSetPointDataFinalResult);
            }
        }

        /// <summary>
        /// Builds a new collection on every read, always in the order reading error, hysteresis,
        /// data difference, stability, so adding or removing entries in the returned collection
        /// does not change which items this object holds.
        /// </summary>
        protected override ObservableCollection<TestResultItem.TestResultItemBase> InnerTestItem
        {
            get
            {
                return new ObservableCollection<TestResultItem.TestResultItemBase>()
                {
                    TestItemOfReadingError,
                    TestItemOfHysteresisError,
                    TestItemOfDataDifference,
                    TestItemOfStability
                };
            }
        }

        /// <summary>
        /// Backing field for the reading-error item; CalculateReadingError fills its Copper, Zinc,
        /// Aluminum and Antimony entries with certified values, allowable bands and pass flags.
        /// </summary>
        private STDSTCIndicatorTestItem _TestItemOfReadingError;
        /// <summary>
        /// 误差修正数据
        /// </summary>
        public STDSTCIndicatorTestItem TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfReadingError, value, () => TestItemOfReadingError);
            }
        }

        /// <summary>
        /// Numeric form of the previous copper-point reading, read by IsValidData and
        /// CalculateStability; it starts at 10.575, the same value the copper band in
        /// CalculateReadingError is centred on. AssignmentData overwrites it from
        /// LastCopperPointValuestr, so a value set only here is replaced at the next assignment.
        /// </summary>
        private double _LastCopperPointValue = 10.575;
        /// <summary>
        /// 上次铜点油温
        /// </summary>
        public double LastCopperPointValue
        {
            get
            {
                return _LastCopperPointValue;
            }
            set
            {
                SetPropertyValue(ref _LastCopperPointValue, value, "LastCopperPointValue");
            }
        }

        /// <summary>
        /// Text form that AssignmentData parses into LastCopperPointValue; its default matches the
        /// numeric default, so the two agree until one of them is changed.
        /// </summary>
        private string _LastCopperPointValuestr = "10.575";
        public string LastCopperPointValuestr
        {
            get
            {
                return _LastCopperPointValuestr;
            }
            set
            {
                SetPropertyValue(ref _LastCopperPointValuestr,value,"LastCopperPointValuestr");
            }
        }

        /// <summary>
        /// Backing field for the stability item, which CalculateStability fills from the drift
        /// between the current and last copper readings.
        /// </summary>
        private TestResultItem.TestResultItemWithError _TestItemOfStability;
        /// <summary>
        /// 稳定性误差
        /// </summary>
        public TestResultItem.TestResultItemWithError TestItemOfStability
        {
            get
            {
                return _TestItemOfStability;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability);
            }
        }

        /// <summary>
        /// This constructor assigns neither result-item field, and CalculateFinalError dereferences
        /// both, so they need values before it runs.
        /// </summary>
        public JJG75_1995_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        /// <summary>
        /// An unchecked item is always valid; a checked one needs the base checks to pass and
        /// LastCopperPointValue to be a number, not the NaN that AssignmentData leaves when the
        /// text does not parse.
        /// </summary>
        public override bool IsValidData()
        {
            if (!IsCheck) return true;
            if (!base.IsValidData()) return false;
            return !double.IsNaN(LastCopperPointValue);
        }

        /// <summary>
        /// Runs the base assignment first, then parses LastCopperPointValuestr with
        /// double.TryParse, which uses the current culture; where the decimal separator is a dot,
        /// "10.580" gives 10.58, while text such as "abc" gives NaN, which makes IsValidData reject
        /// a checked item.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            double lastCopperPointValue = double.NaN;
            if (double.TryParse(LastCopperPointValuestr,out lastCopperPointValue))
            {
                LastCopperPointValue = lastCopperPointValue;
            }
            else
            {
                LastCopperPointValue = double.NaN;
            }
        }

        /// <summary>
        /// Order matters: CalculateStability reads TestItemOfReadingError.Copper.CertifiedValue,
        /// which CalculateReadingError sets from the copper set point just before.
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            CalculateReadingError(noPassContentStringBuilder);
            CalculateHysteresisError(noPassContentStringBuilder);
            CalculateDataDifference(noPassContentStringBuilder);
            CalculateStability(noPassContentStringBuilder);
        }

        /// <summary>
        /// 计算读数误差
        /// </summary>
        private void CalculateReadingError(StringBuilder noPassContentStringBuilder)
        {
            // The null check comes before any result is written, so a null builder leaves every
            // reading-error entry and the status as they were.
            if (noPassContentStringBuilder == null) return;
            // Set only when a copper set point exists; the zinc, aluminum and antimony bands are
            // offsets from the copper certified value, so without copper those points get a
            // certified value but no band, pass flag or tolerance.
            bool setToleranceOfMaxReadingErrorFlag = false;
            //计算铜点的各种数据
            var copper = SetPointDatas.FirstOrDefault(t => STCTechnicalIndicator.IsCopperPoint(t.TemperatureSetPoint));
            // FirstOrDefault takes only the first set point classed as copper; any later set point
            // of the same kind is ignored here, and the same holds for the other three points.
            if (copper != null)
            {
                setToleranceOfMaxReadingErrorFlag = true;
                TemperatureTestData testData = TestData as TemperatureTestData;
                // The certified value is the set point's Average; CertifiedValueString is that
                // number rounded to the instrument's decimal digits for display.
                TestItemOfReadingError.Copper.CertifiedValue = copper.Average;
                TestItemOfReadingError.Copper.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Copper.CertifiedValue, TestData.UUTDecimalDigits);
                // The copper band is a fixed 10.575 ± 0.015, that is 10.560 to 10.590, whatever
                // was measured; both limits count as passing in the check below.
                TestItemOfReadingError.Copper.AllowableValueUp = 10.575 + 0.015;
                TestItemOfReadingError.Copper.AllowableValueDown = 10.575 - 0.015;
                string up = DecimalDigitsRound.Round(TestItemOfReadingError.Copper.AllowableValueUp, TestData.UUTDecimalDigits);
                string down = DecimalDigitsRound.Round(TestItemOfReadingError.Copper.AllowableValueDown, TestData.UUTDecimalDigits);
                TestItemOfReadingError.Copper.AllowableValueString = down + "~" + up;
                TestItemOfReadingError.Copper.Passed = TestItemOfReadingError.Copper.CertifiedValue <= TestItemOfReadingError.Copper.AllowableValueUp && TestItemOfReadingError.Copper.CertifiedValue >= TestItemOfReadingError.Copper.AllowableValueDown;
                // Passed was assigned a bool on the line above, so reading Value here always finds
                // one.
                if (!TestItemOfReadingError.Copper.Passed.Value) noPassContentStringBuilder.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"), TestItemOfReadingError.Copper.CertifiedValue, TestItemOfReadingError.Copper.AllowableValueString, testData.DUTOutputSingalUnitString));
                // The same band becomes the copper set point's maximum reading-error tolerance,
                // and each of its round-trip entries is then given that tolerance.
                copper.ToleranceOfMaxReadingError = new ToleranceValue();
                copper.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Copper.AllowableValueDown, TestItemOfReadingError.Copper.AllowableValueUp, TestData.UUTDecimalDigits);
                foreach (var roundTrip in copper.RoundTripSetPointData)
                {
                    roundTrip.ToleranceOfMaxReadingError = copper.ToleranceOfMaxReadingError;
                }
            }
            //计算锌点的各种数据
            var zinc = SetPointDatas.FirstOrDefault(t => STCTechnicalIndicator.IsZincPoint(t.TemperatureSetPoint));
            if (zinc != null)
            {
                TestItemOfReadingError.Zinc.CertifiedValue = zinc.Average;
                TestItemOfReadingError.Zinc.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Zinc.CertifiedValue, TestData.UUTDecimalDigits);
                if (setToleranceOfMaxReadingErrorFlag)
                {
                    // The zinc band's centre moves with the copper reading: a copper certified
                    // value of 10.585 gives 3.447 + 0.18 × 0.010 = 3.4488, so with the ±0.005
                    // width the limits are 3.4438 to 3.4538.
                    TestItemOfReadingError.Zinc.AllowableValueUp = 3.447 + 0.18 * (TestItemOfReadingError.Copper.CertifiedValue - 10.575) + 0.005;
                    TestItemOfReadingError.Zinc.AllowableValueDown = 3.447 + 0.18 * (TestItemOfReadingError.Copper.CertifiedValue - 10.575) - 0.005;
                    string up = DecimalDigitsRound.Round(TestItemOfReadingError.Zinc.AllowableValueUp, TestData.UUTDecimalDigits);
                    string down = DecimalDigitsRound.Round(TestItemOfReadingError.Zinc.AllowableValueDown, TestData.UUTDecimalDigits);
                    TestItemOfReadingError.Zinc.AllowableValueString = down + "~" + up;
                    TestItemOfReadingError.Zinc.Passed = TestItemOfReadingError.Zinc.CertifiedValue <= TestItemOfReadingError.Zinc.AllowableValueUp && TestItemOfReadingError.Zinc.CertifiedValue >= TestItemOfReadingError.Zinc.AllowableValueDown;
                    if (!TestItemOfReadingError.Zinc.Passed.Value) noPassContentStringBuilder.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"), TestItemOfReadingError.Zinc.CertifiedValue, TestItemOfReadingError.Zinc.AllowableValueString, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                    zinc.ToleranceOfMaxReadingError = new ToleranceValue();
                    zinc.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Zinc.AllowableValueDown, TestItemOfReadingError.Zinc.AllowableValueUp, TestData.UUTDecimalDigits);
                    foreach (var roundTrip in zinc.RoundTripSetPointData)
                    {
                        roundTrip.ToleranceOfMaxReadingError = zinc.ToleranceOfMaxReadingError;
                    }
                }
            }
            //计算铝点的各种数据
            var alu = SetPointDatas.FirstOrDefault(t => STCTechnicalIndicator.IsAluminumPoint(t.TemperatureSetPoint));
            if (alu != null)
            {
                TestItemOfReadingError.Aluminum.CertifiedValue = alu.Average;
                TestItemOfReadingError.Aluminum.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Aluminum.CertifiedValue, TestData.UUTDecimalDigits);
                if (setToleranceOfMaxReadingErrorFlag)
                {
                    // Aluminum follows the same pattern with centre 5.86 and slope 0.37: a copper
                    // value of 10.585 gives 5.86 + 0.0037 = 5.8637, so the band runs from 5.8587
                    // to 5.8687.
                    TestItemOfReadingError.Aluminum.AllowableValueUp = 5.86 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.575) + 0.005;
                    TestItemOfReadingError.Aluminum.AllowableValueDown = 5.86 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.575) - 0.005;
                    string up = DecimalDigitsRound.Round(TestItemOfReadingError.Aluminum.AllowableValueUp, TestData.UUTDecimalDigits);
                    string down = DecimalDigitsRound.Round(TestItemOfReadingError.Aluminum.AllowableValueDown, TestData.UUTDecimalDigits);
                    TestItemOfReadingError.Aluminum.AllowableValueString = down + "~" + up;
                    TestItemOfReadingError.Aluminum.Passed = TestItemOfReadingError.Aluminum.CertifiedValue <= TestItemOfReadingError.Aluminum.AllowableValueUp && TestItemOfReadingError.Aluminum.CertifiedValue >= TestItemOfReadingError.Aluminum.AllowableValueDown;
                    if (!TestItemOfReadingError.Aluminum.Passed.Value) noPassContentStringBuilder.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"), TestItemOfReadingError.Aluminum.CertifiedValue, TestItemOfReadingError.Aluminum.AllowableValueString, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                    alu.ToleranceOfMaxReadingError = new ToleranceValue();
                    alu.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Aluminum.AllowableValueDown, TestItemOfReadingError.Aluminum.AllowableValueUp, TestData.UUTDecimalDigits);
                    // The aluminium tolerance is assigned to the aluminium round trips.
                    if (alu != null)
                    {
                        foreach (var roundTrip in alu.RoundTripSetPointData)
                        {
                            roundTrip.ToleranceOfMaxReadingError = alu.ToleranceOfMaxReadingError;
                        }
                    }
                }
            }
            //计算锑点的各种数据
            var sb = SetPointDatas.FirstOrDefault(t => STCTechnicalIndicator.IsAntimonyPoint(t.TemperatureSetPoint));
            if (sb != null)
            {
                TestItemOfReadingError.Antimony.CertifiedValue = sb.Average;
                TestItemOfReadingError.Antimony.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Antimony.CertifiedValue, TestData.UUTDecimalDigits);
                if (setToleranceOfMaxReadingErrorFlag)
                {
                    // Antimony uses aluminum's 0.37 slope with centre 5.553: a copper value of
                    // 10.565 gives 5.553 − 0.0037 = 5.5493, so the band runs from 5.5443 to
                    // 5.5543.
                    TestItemOfReadingError.Antimony.AllowableValueUp = 5.553 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.575) + 0.005;
                    TestItemOfReadingError.Antimony.AllowableValueDown = 5.553 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.575) - 0.005;
                    string up = DecimalDigitsRound.Round(TestItemOfReadingError.Antimony.AllowableValueUp, TestData.UUTDecimalDigits);
                    string down = DecimalDigitsRound.Round(TestItemOfReadingError.Antimony.AllowableValueDown, TestData.UUTDecimalDigits);
                    TestItemOfReadingError.Antimony.AllowableValueString = down + "~" + up;
                    TestItemOfReadingError.Antimony.Passed = TestItemOfReadingError.Antimony.CertifiedValue <= TestItemOfReadingError.Antimony.AllowableValueUp && TestItemOfReadingError.Antimony.CertifiedValue >= TestItemOfReadingError.Antimony.AllowableValueDown;
                    if (!TestItemOfReadingError.Antimony.Passed.Value) noPassContentStringBuilder.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"), TestItemOfReadingError.Antimony.CertifiedValue, TestItemOfReadingError.Antimony.AllowableValueString, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                    // When a zinc point also exists, its tolerance and round trips are built again
                    // from the zinc limits computed earlier; those limits are unchanged since
                    // then, so the values match what the zinc branch set.
                    if (zinc != null)
                    {
                        zinc.ToleranceOfMaxReadingError = new ToleranceValue();
                        zinc.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Zinc.AllowableValueDown, TestItemOfReadingError.Zinc.AllowableValueUp, TestData.UUTDecimalDigits);
                        foreach (var roundTrip in zinc.RoundTripSetPointData)
                        {
                            roundTrip.ToleranceOfMaxReadingError = zinc.ToleranceOfMaxReadingError;
                        }
                    }
                }
            }

            TestItemOfReadingError.CalculateConstant();
            // Starts at Pass and becomes UnPass only if an entry in CertifiedValueList has Passed
            // explicitly false; entries whose Passed has no value do not cause a failure.
            TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            if (TestItemOfReadingError.CertifiedValueList.Any(t => t.Passed.HasValue && !t.Passed.Value))
            {
                TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        /// <summary>
        /// 计算回程误差
        /// </summary>
        private void CalculateHysteresisError(StringBuilder noPassContentStringBuilder)
        {
            // If the item is unchecked or the builder is null, this returns before anything is
            // written, so earlier hysteresis results stay as they were.
            if (!TestItemOfHysteresisError.IsCheck || noPassContentStringBuilder == null) return;
            if (TestItemOfHysteresisError.IsCheck)
            {
                // The reported error comes from the set point with the largest absolute hysteresis
                // error, e.g. errors of 0.02 and −0.05 report −0.05 with that point's string and
                // tolerance; with no set points nothing is copied.
                var shbs = SetPointDatas.OrderByDescending(t => Math.Abs(t.HysteresisError)).FirstOrDefault();
                if (shbs != null)
                {
                    TestItemOfHysteresisError.Error = shbs.HysteresisError;
                    TestItemOfHysteresisError.ErrorStr = shbs.HysteresisErrorStr;
                    TestItemOfHysteresisError.Tolerance = shbs.ToleranceOfHysteresisError;
                }
                // Passes only when every set point either excludes its down-trip point or has
                // IsHysteresisErrorPassed true; a flag with no value counts as failing, and an
                // empty set-point list passes.
                TestItemOfHysteresisError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                if (!SetPointDatas.All(t => t.IsExcludeDownTripPoint || (t.IsHysteresisErrorPassed.HasValue && t.IsHysteresisErrorPassed.Value)))
                {
                    TestItemOfHysteresisError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESIS_UNQUALIFIED_MSG"), TestItemOfHysteresisError.ErrorStr, TestItemOfHysteresisError.Tolerance.BindingString, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
            }
            else
            {
                TestItemOfHysteresisError.ClearResult();
            }
        }

        /// <summary>
        /// 计算示值分辨力
        /// </summary>
        private void CalculateDataDifference(StringBuilder noPassContentStringBuilder)
        {
            if (!TestItemOfDataDifference.IsCheck || noPassContentStringBuilder == null) return;
            // Same selection rule as for hysteresis: the set point with the largest absolute
            // Difference supplies the reported error, its string and its tolerance.
            var maxDiff = SetPointDatas.OrderByDescending(t => Math.Abs(t.Difference)).FirstOrDefault();
            if (maxDiff != null)
            {
                TestItemOfDataDifference.Error = maxDiff.Difference;
                TestItemOfDataDifference.ErrorStr = maxDiff.DifferenceString;
                TestItemOfDataDifference.Tolerance = maxDiff.ToleranceOfDifference;
            }
            // Unlike the hysteresis check, no set point is exempt here; each one needs
            // IsDifferencePassed true, and a flag with no value fails the item.
            TestItemOfDataDifference.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            if (!SetPointDatas.All(t => t.IsDifferencePassed.HasValue && t.IsDifferencePassed.Value))
            {
                TestItemOfDataDifference.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIFFERENTIAL_UNQUALIFIED_MSG"), TestItemOfDataDifference.ErrorStr, TestItemOfDataDifference.Tolerance.BindingString, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            }
        }

        /// <summary>
        /// 计算稳定性
        /// </summary>
        private void CalculateStability(StringBuilder noPassContentStringBuilder)
        {
            if (!TestItemOfStability.IsCheck || noPassContentStringBuilder == null) return;
            // The two NaN checks give separate messages for a missing previous copper value (text
            // that AssignmentData could not parse) and a missing current one; in both cases no
            // drift is computed and the item is UnPass.
            if (double.IsNaN(LastCopperPointValue))
            {
                TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LAST_COPPER_UNQUALIFIED_MSG"));
            }
            else if (double.IsNaN(TestItemOfReadingError.Copper.CertifiedValue))
            {
                TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CURRENT_COPPER_UNQUALIFIED_MSG"));
            }
            else
            {
                // The error is the absolute drift of the copper reading: a current value of 10.580
                // against a last value of 10.575 gives 0.005, and so does 10.570.
                TestItemOfStability.Error = Math.Abs(TestItemOfReadingError.Copper.CertifiedValue - LastCopperPointValue);
                TestItemOfStability.ErrorStr = DecimalDigitsRound.Round(TestItemOfStability.Error,TestData.UUTDecimalDigits);
                // The limit comes from GetToleranceOfStability and is applied as a single value
                // rounded to the instrument's decimal digits; for a first calibration with
                // Accuracy.Value 1 it is 0.003, so the 0.005 drift above would be checked against
                // 0.003.
                TestItemOfStability.Tolerance.SetSingleToleranceValue(GetToleranceOfStability(), TestData.UUTDecimalDigits);
                TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                if (!TestItemOfStability.Tolerance.IsPassed(TestItemOfStability.Error))
                {
                    TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITY_UNQUALIFIED_MSG"), TestItemOfStability.ErrorStr, TestItemOfStability.Tolerance.BindingString, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
            }
        }

        /// <summary>
        /// Picks one of four fixed limits: a first calibration gives 0.003 when Accuracy.Value is 1
        /// and 0.005 otherwise, and any other service condition gives 0.005 or 0.010. The UUT info
        /// is cast with as, so it must be an STDSTCInfo for the property reads that follow to
        /// succeed.
        /// </summary>
        private double GetToleranceOfStability()
        {
            var stdstcInfo = TestData.UUTInfo as STDSTCInfo;
            if (stdstcInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                return stdstcInfo.Accuracy.Value == 1 ? 0.003 : 0.005;
            else
                return stdstcInfo.Accuracy.Value == 1 ? 0.005 : 0.010;
        }
    }
}
