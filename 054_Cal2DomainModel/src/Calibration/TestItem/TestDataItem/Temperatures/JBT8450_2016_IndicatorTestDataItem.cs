/*
 * Holds the indication-error results for a winding temperature indicator and adds two
 * teletransmission-signal result items to the base indicator items. CalculateFinalError lets the
 * base class fill its own items first. Only when the owning JBT8450_2016_TestData has a
 * teletransmission item that is present and checked does it copy the worst set point's errors into
 * the two extra items and judge them. JudgeCalculateResult adds those two items to the overall
 * status under the same condition. SetTeletransmissionSignalEnabled switches the two items and
 * every set point level on or off together.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cal2.MetrologyBase;
using System.Linq.Expressions;
using System.Text;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Common;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 电子式绕组温度指示器检定装置校准规范(JJF(鲁) 47-2016)
    /// 示值误差试验数据
    /// </summary>
    [Serializable]
    public class JBT8450_2016_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        #region Properties        
        /// <summary>
        /// Result item for the teletransmission signal reading error. CalculateFinalError fills it
        /// from the worst set point and judges it. XmlIgnore keeps it out of XmlSerializer output.
        /// </summary>
        private TestResultItemWithError _TestItemOfReadingError_TeletransmissionSignal;
        [XmlIgnore]
        public TestResultItemWithError TestItemOfReadingError_TeletransmissionSignal
        {
            get { return _TestItemOfReadingError_TeletransmissionSignal; }
            set
            {
                SetPropertyValue<TestResultItemWithError>(ref _TestItemOfReadingError_TeletransmissionSignal, value, () => this.TestItemOfReadingError_TeletransmissionSignal);
            }
        }

        /// <summary>
        /// Result item for the difference between two results of the teletransmission signal. Its
        /// pass flag comes from the set points' hysteresis judgement rather than their
        /// reading-error judgement. It is also left out of XML serialization.
        /// </summary>
        private TestResultItemWithError _TestItemOfReadingError_BetweenTwoResults;
        [XmlIgnore]
        public TestResultItemWithError TestItemOfReadingError_BetweenTwoResults
        {
            get { return _TestItemOfReadingError_BetweenTwoResults; }
            set
            {
                SetPropertyValue<TestResultItemWithError>(ref _TestItemOfReadingError_BetweenTwoResults, value, () => this.TestItemOfReadingError_BetweenTwoResults);
            }
        }

        /// <summary>
        /// A new list is built on every read, so adding to it has no lasting effect. It holds both
        /// teletransmission items, including nulls if either is unset.
        /// </summary>
        protected List<TestResultItemWithError> TeletransmissionSignalInnerTestItem { get { return new List<TestResultItemWithError> { this.TestItemOfReadingError_TeletransmissionSignal, this.TestItemOfReadingError_BetweenTwoResults }; } }

        /// <summary>
        /// Reports TransformerWindingThermometer2016SetPointDataFinalResult as the set point type.
        /// The methods below cast each entry of SetPointDatas to this type.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(TransformerWindingThermometer2016SetPointDataFinalResult);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// 构造一个新的试验数据子项
        /// </summary>
        /// <param name="testData">所属的试验数据对象</param>
        public JBT8450_2016_IndicatorTestDataItem(TestDataBase testData)
            : base(testData) { }
        #endregion

        #region Function
        /// <summary>
        /// 计算本次检定的最终误差，换言之最终确定的误差在这个方法获取
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            // The base items are computed before the early return below. When the owning test data
            // has no teletransmission item, or that item is unchecked, the two extra items keep
            // the values and status they already had.
            base.CalculateFinalError(noPassContentStringBuilder);
            if (null == (this.TestData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal || !(this.TestData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck)
                return;

            // Picks the set point whose teletransmission error is largest in magnitude and keeps
            // its sign: errors 0.4 and -0.7 select the -0.7 point. OrderByDescending is stable, so
            // ties keep list order. An empty list gives null, and the copy below is skipped.
            var sp2016_1 = SetPointDatas.OrderByDescending(t => Math.Abs((t as TransformerWindingThermometer2016SetPointDataFinalResult).MaxReadingError_TeletransmissionSignal)).FirstOrDefault() as TransformerWindingThermometer2016SetPointDataFinalResult;
            if (null != sp2016_1)
            {
                this.TestItemOfReadingError_TeletransmissionSignal.Error = sp2016_1.MaxReadingError_TeletransmissionSignal;
                this.TestItemOfReadingError_TeletransmissionSignal.ErrorStr = sp2016_1.MaxReadingErrorStr_TeletransmissionSignal;
                this.TestItemOfReadingError_TeletransmissionSignal.Tolerance = sp2016_1.ToleranceOfMaxReadingError_TeletransmissionSignal;
            }

            this.TestItemOfReadingError_TeletransmissionSignal.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            // Every set point needs a judgement that is both present and true, so a null
            // IsReadingErrorPassed_TeletransmissionSignal counts as a failure. An empty list
            // leaves the item at Pass, because All returns true when there are no elements.
            if (!SetPointDatas.All(t => (t as TransformerWindingThermometer2016SetPointDataFinalResult).IsReadingErrorPassed_TeletransmissionSignal.HasValue && (t as TransformerWindingThermometer2016SetPointDataFinalResult).IsReadingErrorPassed_TeletransmissionSignal.Value))
            {
                this.TestItemOfReadingError_TeletransmissionSignal.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;

                // Appends one line to the caller's failure summary. The line comes from a
                // localized template filled with the tolerance text, the worst error text and the
                // unit text of the chosen set point.
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TELETRANSMISSIONSIGNAL_ERROR"),
                    this.TestItemOfReadingError_TeletransmissionSignal.Tolerance.BindingString,
                    this.TestItemOfReadingError_TeletransmissionSignal.ErrorStr,
                    sp2016_1.MaxReadingErrorUnitStr
                    ));
            }

            // Uses the same largest-magnitude selection, here over
            // MaxReadingErrorBetweenTwoResult, so the point chosen may differ from the one above.
            var sp2016_2 = SetPointDatas.OrderByDescending(t => Math.Abs((t as TransformerWindingThermometer2016SetPointDataFinalResult).MaxReadingErrorBetweenTwoResult)).FirstOrDefault() as TransformerWindingThermometer2016SetPointDataFinalResult;
            if (null != sp2016_2)
            {
                this.TestItemOfReadingError_BetweenTwoResults.Error = sp2016_2.MaxReadingErrorBetweenTwoResult;
                this.TestItemOfReadingError_BetweenTwoResults.ErrorStr = sp2016_2.MaxReadingErrorBetweenTwoResultString;
                this.TestItemOfReadingError_BetweenTwoResults.Tolerance = sp2016_2.ToleranceOfMaxReadingErrorBetweenTwoResult;
            }

            this.TestItemOfReadingError_BetweenTwoResults.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            // Set points flagged IsExcludeDownTripPoint are skipped. Every remaining point must
            // have IsHysteresisErrorPassed_TeletransmissionSignal present and true for this item
            // to stay Pass.
            if (!SetPointDatas.All(t => (t as TransformerWindingThermometer2016SetPointDataFinalResult).IsExcludeDownTripPoint || ((t as TransformerWindingThermometer2016SetPointDataFinalResult).IsHysteresisErrorPassed_TeletransmissionSignal.HasValue && (t as TransformerWindingThermometer2016SetPointDataFinalResult).IsHysteresisErrorPassed_TeletransmissionSignal.Value)))
            {
                this.TestItemOfReadingError_BetweenTwoResults.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;

                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TELETRANSMISSIONSIGNAL_INDICATION_ERROR"),
                    this.TestItemOfReadingError_BetweenTwoResults.Tolerance.BindingString,
                    this.TestItemOfReadingError_BetweenTwoResults.ErrorStr,
                    sp2016_1.MaxReadingErrorUnitStr
                    ));
            }
        }

        protected override void JudgeCalculateResult()
        {
            // NotCalibration counts as passing, so items that were not run never fail the overall
            // status.
            var isAllPass = InnerTestItem.All(item => item.TestItemStatus == CalibrationRecordTestItemStatus.Pass || item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            // The teletransmission items join the judgement only under the same condition
            // CalculateFinalError checks. Example: all base items Pass and the teletransmission
            // test is checked with one item UnPass, so isAllPass becomes false.
            if (null != (this.TestData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal && (this.TestData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck)
            {
                var isAllPass2 = TeletransmissionSignalInnerTestItem.All(item => item.TestItemStatus == CalibrationRecordTestItemStatus.Pass || item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

                isAllPass &= isAllPass2;
            }

            if (isAllPass)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                // On failure, only the base inner items are searched for InCalibration. If any is
                // still in progress the status is InCalibration; otherwise it is UnPass.
                if (InnerTestItem.Any(item => item.TestItemStatus == CalibrationRecordTestItemStatus.InCalibration))
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                else
                    TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        /// <summary>
        /// Enabling marks both teletransmission items InCalibration, so they stay pending until
        /// they are judged. Disabling marks them NotCalibration, which JudgeCalculateResult treats
        /// as passing. Null items are skipped.
        /// </summary>
        public void SetTeletransmissionSignalEnabled(bool enable)
        {
            if (null != this.TestItemOfReadingError_TeletransmissionSignal)
            {
                this.TestItemOfReadingError_TeletransmissionSignal.IsCheck = enable;
                this.TestItemOfReadingError_TeletransmissionSignal.TestItemStatus = enable ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
            }
            if (null != this.TestItemOfReadingError_BetweenTwoResults)
            {
                this.TestItemOfReadingError_BetweenTwoResults.IsCheck = enable;
                this.TestItemOfReadingError_BetweenTwoResults.TestItemStatus = enable ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
            }

            if (null != this.SetPointDatas && this.SetPointDatas.Count > 0)
            {
                // The typed foreach casts each set point, so an entry of any other type throws
                // InvalidCastException. The flag is pushed down to the final result, each round
                // trip, and that round trip's ascending and descending points, so every level
                // agrees.
                foreach (TransformerWindingThermometer2016SetPointDataFinalResult item in this.SetPointDatas)
                {
                    item.IsTeletransmissionSignalEnable = enable;
                    if (null != item.RoundTripSetPointData && item.RoundTripSetPointData.Count > 0)
                    {
                        //重新对每个轮次的数据进行赋值
                        foreach (TransformerWindingThermometer2016RoundTripSetPointData li in item.RoundTripSetPointData)
                        {
                            li.IsTeletransmissionSignalEnable = enable;
                            if (null != li.AscSetPointData)
                                (li.AscSetPointData as TransformerWindingThermometer2016SetPointData).IsTeletransmissionSignalEnable = enable;
                            if (null != li.DescSetPointData)
                                (li.DescSetPointData as TransformerWindingThermometer2016SetPointData).IsTeletransmissionSignalEnable = enable;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
