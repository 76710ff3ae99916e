/*
 * Evaluates one indicator calibration item at fixed points: it turns the entered last-copper text
 * into a number, validates it, and derives four results from the set-point data.
 * CalculateFinalError runs reading error, hysteresis, data difference and copper drift in that
 * order, and each step appends a localized line to a shared StringBuilder when it fails. The drift
 * step reads the copper certified value that the reading-error step writes, so that order must
 * hold. The zinc, aluminum and antimony limits are shifted by how far the measured copper value
 * sits from 10.5748. Each fixed point's tolerance is then copied onto its round-trip set points.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.STDSTC;
using Cal2.MetrologyBase.Accuracy;


namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 标准铂铑10-铂热电偶显示仪表
    /// </summary>
    [Serializable]
    public class StandardPlatinumRhodium10IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        #region 私有字段
        /// <summary>
        /// Holds the reading-error result; CalculateReadingError fills its Copper, Zinc, Aluminum
        /// and Antimony entries.
        /// </summary>
        private STDSTCIndicatorTestItem _TestItemOfReadingError;
        //铜点漂移测试项
        private TestResultItemWithError _TestItemOfStability;
        //最近检定铜点值
        private double _LastCopperPointValue = 10.5748;
        /// <summary>
        /// Text form of the last copper value as the user enters it. Only AssignmentData copies it
        /// into LastCopperPointValue, so the two agree only after that call runs.
        /// </summary>
        private string _LastCopperPointValuestr = "10.5748";
        #endregion

        #region 公共属性

        public override Type SetPointDataReflectionType
        {
            get { return typeof(STDSTCSetPointDataFinalResult); }
        }

        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A new collection is built on every read, listing the four results in the order
                // CalculateFinalError computes them. Adding to the returned collection does not
                // change the item.
                return new ObservableCollection<TestResultItemBase>
                {
                    TestItemOfReadingError,//示值误差
                    TestItemOfHysteresisError,//滞后误差
                    TestItemOfDataDifference,//数据差
                    TestItemOfStability//铜点漂移
                };
            }
        }

        /// <summary>
        /// 示值误差(校准点定值泛型)
        /// </summary>
        public STDSTCIndicatorTestItem TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { SetPropertyValue(ref _TestItemOfReadingError, value, () => TestItemOfReadingError); }
        }

        /// <summary>
        /// 最近检定铜点值
        /// </summary>
        public double LastCopperPointValue
        {
            get { return _LastCopperPointValue; }
            set { SetPropertyValue(ref _LastCopperPointValue, value, "LastCopperPointValue"); }
        }

        public string LastCopperPointValuestr
        {
            get { return _LastCopperPointValuestr; }
            set { SetPropertyValue(ref _LastCopperPointValuestr, value, "LastCopperPointValuestr"); }
        }

        /// <summary>
        /// 铜点漂移
        /// </summary>
        public TestResultItemWithError TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="testData"></param>
        public StandardPlatinumRhodium10IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        /// <summary>
        /// 是否定位数据正确
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // An unchecked item counts as valid whatever its data holds.
            if (!IsCheck)
                return true;

            if (!base.IsValidData())
                return false;

            // NaN here comes from AssignmentData when the copper text cannot be parsed, so an
            // unparsable entry makes the whole item invalid.
            if (double.IsNaN(LastCopperPointValue))
                return false;

            return true;
        }

        /// <summary>
        /// 赋值条目数据
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();

            double resultvalue = Double.NaN;
            // double.TryParse without a culture argument uses the current culture, so the same
            // text can parse differently by locale. A parse failure stores NaN, which both
            // IsValidData and CalculateStability reject.
            if (double.TryParse(LastCopperPointValuestr, out resultvalue))
            {
                LastCopperPointValue = resultvalue;
            }
            else
                LastCopperPointValue = Double.NaN;
        }

        /// <summary>
        /// 定位计算
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            //取出不合格状况
            CalculateReadingError(noPassContentStringBuilder);
            // CalculateStability reads Copper.CertifiedValue, which CalculateReadingError sets, so
            // reading error must be computed before stability.
            CalculateHysteresisError(noPassContentStringBuilder);
            CalculateDataDifference(noPassContentStringBuilder);
            CalculateStability(noPassContentStringBuilder);
        }


        #region 计算示值误差
        private void CalculateReadingError(StringBuilder noPassContentStringBuilder)
        {
            // A null builder skips the whole reading-error step and leaves every result as it was.
            if (noPassContentStringBuilder == null)
                return;

            // Records whether a copper point exists. Zinc, aluminum and antimony get limits and a
            // verdict only when it does.
            bool isSelectedCopper = false;
            // Only the first set point that matches is used; any later copper set points are
            // ignored.
            var copmachingpoint = SetPointDatas.FirstOrDefault((t) => (STCTechnicalIndicator.IsCopperPoint(t.TemperatureSetPoint)));
            if (copmachingpoint != null)
            {
                isSelectedCopper = true;
                // The set-point average is rounded to the UUT's decimal digits. The checks below
                // compare this rounded value against limits that are not rounded.
                TestItemOfReadingError.Copper.CertifiedValue = DecimalDigitsRound.RoundDouble(copmachingpoint.Average, this.TestData.UUTDecimalDigits);
                TestItemOfReadingError.Copper.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Copper.CertifiedValue, this.TestData.UUTDecimalDigits);

                // The copper window is fixed at 10.5748 ± 0.015, that is 10.5598 to 10.5898. An
                // average of 10.5901 at four digits falls above the window and fails.
                TestItemOfReadingError.Copper.AllowableValueUp = 10.5748 + 1.5 * 0.01;
                TestItemOfReadingError.Copper.AllowableValueDown = 10.5748 - 1.5 * 0.01;

                string UperrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Copper.AllowableValueUp, this.TestData.UUTDecimalDigits);
                string downerrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Copper.AllowableValueDown, this.TestData.UUTDecimalDigits);
                TestItemOfReadingError.Copper.AllowableValueString = downerrorValue + "~" + UperrorValue;
                // Both bounds are inclusive, so a value exactly on a limit passes.
                TestItemOfReadingError.Copper.Passed = (TestItemOfReadingError.Copper.CertifiedValue <= TestItemOfReadingError.Copper.AllowableValueUp &&
                    TestItemOfReadingError.Copper.CertifiedValue >= TestItemOfReadingError.Copper.AllowableValueDown);

                // Passed always has a value here because it was assigned just above.
                if (!TestItemOfReadingError.Copper.Passed.Value)
                    noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"),
                        TestItemOfReadingError.Copper.CertifiedValue, TestItemOfReadingError.Copper.AllowableValueString,
                        (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));

                //计算容差
                copmachingpoint.ToleranceOfMaxReadingError = new ToleranceValue();
                // The set-point tolerance is built from the same lower and upper limits, so the
                // set point reports the same window as the result entry.
                copmachingpoint.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Copper.AllowableValueDown, TestItemOfReadingError.Copper.AllowableValueUp,
                    this.TestData.UUTDecimalDigits);

                // Each round-trip entry of the copper set point receives the copper tolerance.
                foreach (var roundtrip in copmachingpoint.RoundTripSetPointData)
                {
                    roundtrip.ToleranceOfMaxReadingError = copmachingpoint.ToleranceOfMaxReadingError;
                }

            }

            // The zinc certified value is set whenever a zinc point exists, even when there is no
            // copper point.
            var zincsetpoint = SetPointDatas.FirstOrDefault((t) => (STCTechnicalIndicator.IsZincPoint(t.TemperatureSetPoint)));
            if (zincsetpoint != null)
            {
                TestItemOfReadingError.Zinc.CertifiedValue = DecimalDigitsRound.RoundDouble(zincsetpoint.Average, this.TestData.UUTDecimalDigits);
                TestItemOfReadingError.Zinc.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Zinc.CertifiedValue, this.TestData.UUTDecimalDigits);

                // Without a copper point, the zinc limits, limit string, Passed and tolerance are
                // left untouched.
                if (isSelectedCopper)
                {
                    // The center is 3.4469 shifted by 0.11 times the copper offset, with a
                    // half-width of 0.004. For example, copper at 10.5800 gives an offset of
                    // 0.0052, a center of 3.447472 and a window of 3.443472 to 3.451472.
                    TestItemOfReadingError.Zinc.AllowableValueUp = 3.4469 + 0.11 * (TestItemOfReadingError.Copper.CertifiedValue - 10.5748) + 2 * 0.002;
                    TestItemOfReadingError.Zinc.AllowableValueDown = 3.4469 + 0.11 * (TestItemOfReadingError.Copper.CertifiedValue - 10.5748) - 2 * 0.002;

                    string UperrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Zinc.AllowableValueUp, this.TestData.UUTDecimalDigits);
                    string downerrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Zinc.AllowableValueDown, this.TestData.UUTDecimalDigits);
                    TestItemOfReadingError.Zinc.AllowableValueString = downerrorValue + "~" + UperrorValue;
                    TestItemOfReadingError.Zinc.Passed = (TestItemOfReadingError.Zinc.CertifiedValue <= TestItemOfReadingError.Zinc.AllowableValueUp &&
                        TestItemOfReadingError.Zinc.CertifiedValue >= TestItemOfReadingError.Zinc.AllowableValueDown);

                    // The failure line uses the same message key as the copper check, filled with
                    // the zinc values.
                    if (!TestItemOfReadingError.Zinc.Passed.Value)
                        noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"),
                            TestItemOfReadingError.Zinc.CertifiedValue, TestItemOfReadingError.Zinc.AllowableValueString,
                            (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));


                    //计算容差
                    zincsetpoint.ToleranceOfMaxReadingError = new ToleranceValue();
                    zincsetpoint.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Zinc.AllowableValueDown, TestItemOfReadingError.Zinc.AllowableValueUp,
                        this.TestData.UUTDecimalDigits);

                    // Each round-trip entry of the zinc set point receives the zinc tolerance.
                    foreach (var roundtrip in zincsetpoint.RoundTripSetPointData)
                    {
                        roundtrip.ToleranceOfMaxReadingError = zincsetpoint.ToleranceOfMaxReadingError;
                    }
                }
            }

            var aluminumsetpoint = SetPointDatas.FirstOrDefault((t) => (STCTechnicalIndicator.IsAluminumPoint(t.TemperatureSetPoint)));
            if (aluminumsetpoint != null)
            {
                TestItemOfReadingError.Aluminum.CertifiedValue = DecimalDigitsRound.RoundDouble(aluminumsetpoint.Average, this.TestData.UUTDecimalDigits);
                TestItemOfReadingError.Aluminum.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Aluminum.CertifiedValue, this.TestData.UUTDecimalDigits);

                // As with zinc, the aluminum limits and verdict are computed only when a copper
                // point was found.
                if (isSelectedCopper)
                {
                    // The center is 5.8601 plus 0.37 times the copper offset, with a half-width of
                    // 0.005. For example, copper at 10.5648 gives an offset of −0.01, a center of
                    // 5.8564 and a window of 5.8514 to 5.8614.
                    TestItemOfReadingError.Aluminum.AllowableValueUp = 5.8601 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.5748) + 2 * 0.0025;
                    TestItemOfReadingError.Aluminum.AllowableValueDown = 5.8601 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.5748) - 2 * 0.0025;

                    string UperrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Aluminum.AllowableValueUp, this.TestData.UUTDecimalDigits);
                    string downerrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Aluminum.AllowableValueDown, this.TestData.UUTDecimalDigits);
                    TestItemOfReadingError.Aluminum.AllowableValueString = downerrorValue + "~" + UperrorValue;
                    TestItemOfReadingError.Aluminum.Passed = (TestItemOfReadingError.Aluminum.CertifiedValue <= TestItemOfReadingError.Aluminum.AllowableValueUp &&
                        TestItemOfReadingError.Aluminum.CertifiedValue >= TestItemOfReadingError.Aluminum.AllowableValueDown);

                    if (!TestItemOfReadingError.Aluminum.Passed.Value)
                        noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"),
                            TestItemOfReadingError.Aluminum.CertifiedValue, TestItemOfReadingError.Aluminum.AllowableValueString,
                            (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));

                    //计算容差
                    aluminumsetpoint.ToleranceOfMaxReadingError = new ToleranceValue();
                    aluminumsetpoint.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Aluminum.AllowableValueDown, TestItemOfReadingError.Aluminum.AllowableValueUp,
                        this.TestData.UUTDecimalDigits);

                    foreach (var roundtrip in aluminumsetpoint.RoundTripSetPointData)
                    {
                        roundtrip.ToleranceOfMaxReadingError = aluminumsetpoint.ToleranceOfMaxReadingError;
                    }
                }
            }

            var antimonysetpoint = SetPointDatas.FirstOrDefault((t) => (STCTechnicalIndicator.IsAntimonyPoint(t.TemperatureSetPoint)));
            if (antimonysetpoint != null)
            {
                TestItemOfReadingError.Antimony.CertifiedValue = DecimalDigitsRound.RoundDouble(antimonysetpoint.Average, this.TestData.UUTDecimalDigits);
                TestItemOfReadingError.Antimony.CertifiedValueString = DecimalDigitsRound.Round(TestItemOfReadingError.Antimony.CertifiedValue, this.TestData.UUTDecimalDigits);

                // As with zinc, the antimony limits and verdict are computed only when a copper
                // point was found.
                if (isSelectedCopper)
                {
                    // The slope and half-width are the same as for aluminum; only the base value
                    // 5.553 differs.
                    TestItemOfReadingError.Antimony.AllowableValueUp = 5.553 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.5748) + 2 * 0.0025;
                    TestItemOfReadingError.Antimony.AllowableValueDown = 5.553 + 0.37 * (TestItemOfReadingError.Copper.CertifiedValue - 10.5748) - 2 * 0.0025;

                    string UperrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Antimony.AllowableValueUp, this.TestData.UUTDecimalDigits);
                    string downerrorValue = DecimalDigitsRound.Round(TestItemOfReadingError.Antimony.AllowableValueDown, this.TestData.UUTDecimalDigits);
                    TestItemOfReadingError.Antimony.AllowableValueString = downerrorValue + "~" + UperrorValue;
                    TestItemOfReadingError.Antimony.Passed = (TestItemOfReadingError.Antimony.CertifiedValue <= TestItemOfReadingError.Antimony.AllowableValueUp &&
                        TestItemOfReadingError.Antimony.CertifiedValue >= TestItemOfReadingError.Antimony.AllowableValueDown);

                    if (!TestItemOfReadingError.Antimony.Passed.Value)
                        noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_COPPER_UNQUALIFIED_MSG"),
                            TestItemOfReadingError.Antimony.CertifiedValue, TestItemOfReadingError.Antimony.AllowableValueString,
                            (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));


                    //计算容差
                    antimonysetpoint.ToleranceOfMaxReadingError = new ToleranceValue();
                    antimonysetpoint.ToleranceOfMaxReadingError.SetSingleToleranceValue(TestItemOfReadingError.Antimony.AllowableValueDown, TestItemOfReadingError.Antimony.AllowableValueUp,
                        this.TestData.UUTDecimalDigits);

                    foreach (var roundtrip in antimonysetpoint.RoundTripSetPointData)
                    {
                        roundtrip.ToleranceOfMaxReadingError = antimonysetpoint.ToleranceOfMaxReadingError;
                    }
                }
            }

            // Called after all four fixed points are processed, so it sees the values just
            // written.
            TestItemOfReadingError.CalculateConstant();

            //判断该条目是合格还是不合格
            TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            // Entries whose Passed is null, such as fixed points with no copper reference, do not
            // fail the item; any explicit false does.
            if (TestItemOfReadingError.CertifiedValueList.Any((t) => (t.Passed.HasValue && (!t.Passed.Value))))
            {
                TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }



        #endregion

        #region 计算滞后误差

        private void CalculateHysteresisError(StringBuilder noPassContentStringBuilder)
        {
            // The step is skipped when the result is unchecked or no builder is given, and the
            // previous status remains.
            if (!TestItemOfHysteresisError.IsCheck || noPassContentStringBuilder == null)
                return;

            if (TestItemOfHysteresisError.IsCheck)
            {
                // The set point with the largest absolute hysteresis is reported, with its sign
                // kept. On ties the first in list order wins, because OrderByDescending is a
                // stable sort.
                var finalresult = SetPointDatas.OrderByDescending(t => Math.Abs(t.HysteresisError)).FirstOrDefault();
                if (finalresult != null)
                {
                    TestItemOfHysteresisError.Error = finalresult.HysteresisError;
                    TestItemOfHysteresisError.ErrorStr = finalresult.HysteresisErrorStr;
                    // The reported tolerance comes from the same set point, and the failure
                    // message uses it.
                    TestItemOfHysteresisError.Tolerance = finalresult.ToleranceOfHysteresisError;
                }
                TestItemOfHysteresisError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                // A set point passes if it is excluded from the down-trip or its flag is true; a
                // null flag counts as a failure. An empty list passes and leaves Error and
                // Tolerance unchanged.
                if (!SetPointDatas.All(t => t.IsExcludeDownTripPoint || (t.IsHysteresisErrorPassed != null && t.IsHysteresisErrorPassed.Value)))
                {
                    TestItemOfHysteresisError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESIS_UNQUALIFIED_MSG"),
                    TestItemOfHysteresisError.ErrorStr, TestItemOfHysteresisError.Tolerance.BindingString,
                    (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
            }
        }

        #endregion

        #region 计算数据差


        private void CalculateDataDifference(StringBuilder noPassContentStringBuilder)
        {
            if (!TestItemOfDataDifference.IsCheck || noPassContentStringBuilder == null)
                return;

            // The set point with the largest absolute data difference is reported along with its
            // own tolerance.
            var finalresult = SetPointDatas.OrderByDescending(t => Math.Abs(t.Difference)).FirstOrDefault();
            if (finalresult != null)
            {
                TestItemOfDataDifference.Error = finalresult.Difference;
                TestItemOfDataDifference.ErrorStr = finalresult.DifferenceString;
                TestItemOfDataDifference.Tolerance = finalresult.ToleranceOfDifference;
            }
            TestItemOfDataDifference.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            // Unlike hysteresis, no exclusion applies here. Every set point needs a true flag, and
            // null counts as a failure.
            if (!SetPointDatas.All(t => t.IsDifferencePassed != null && t.IsDifferencePassed.Value))
            {
                TestItemOfDataDifference.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIFFERENTIAL_UNQUALIFIED_MSG"),
                    TestItemOfDataDifference.ErrorStr, TestItemOfDataDifference.Tolerance.BindingString,
                    (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            }

        }

        #endregion

        #region 计算铜点漂移量


        private void CalculateStability(StringBuilder noPassContentStringBuilder)
        {
            if (!TestItemOfStability.IsCheck || noPassContentStringBuilder == null)
                return;


            // With no usable last copper value, the item fails with its own message. Error,
            // ErrorStr and Tolerance keep their earlier values.
            if (double.IsNaN(LastCopperPointValue))
            {
                TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LAST_COPPER_UNQUALIFIED_MSG"));
                return;
            }

            // The current copper value comes from the reading-error step. If it is NaN, the drift
            // check fails with a separate message.
            if (double.IsNaN(TestItemOfReadingError.Copper.CertifiedValue))
            {
                TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CURRENT_COPPER_UNQUALIFIED_MSG"));
                return;
            }

            // The drift is the absolute difference between the current and last copper values. For
            // example, 10.5760 against 10.5748 gives 0.0012.
            TestItemOfStability.Error = Math.Abs(TestItemOfReadingError.Copper.CertifiedValue - LastCopperPointValue);
            TestItemOfStability.ErrorStr = DecimalDigitsRound.Round(TestItemOfStability.Error, this.TestData.UUTDecimalDigits);
            // The limit depends on the service condition and accuracy class read in
            // GetToleranceOfStability.
            TestItemOfStability.Tolerance.SetSingleToleranceValue(GetToleranceOfStability(), this.TestData.UUTDecimalDigits);

            TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            if (!TestItemOfStability.Tolerance.IsPassed(TestItemOfStability.Error))
            {
                TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITY_UNQUALIFIED_MSG"),
                   TestItemOfStability.ErrorStr, TestItemOfStability.Tolerance.BindingString,
                   (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            }

        }

        /// <summary>
        /// Returns one of four limits. A first calibration gets 0.003 when Accuracy.Value is 1 and
        /// 0.005 otherwise; any other service condition gets 0.005 or 0.01.
        /// </summary>
        private double GetToleranceOfStability()
        {
            // The as-cast gives null unless UUTInfo is an STDSTCInfo, and the next line then
            // throws; this method therefore requires STDSTCInfo.
            var stdstcinfo = this.TestData.UUTInfo as STDSTCInfo;
            if (stdstcinfo.ServiceCondition == ServiceConditionType.FirstCalibration)//首检
                return stdstcinfo.Accuracy.Value == 1 ? 0.003 : 0.005;
            else
                return stdstcinfo.Accuracy.Value == 1 ? 0.005 : 0.01;
        }
        #endregion
    }
}
