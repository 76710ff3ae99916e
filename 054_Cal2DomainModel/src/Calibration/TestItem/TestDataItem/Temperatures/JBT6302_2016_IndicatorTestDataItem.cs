/*
 * Works out a JBT6302_2016 temperature indicator calibration, adding two optional
 * teletransmission-signal results to the indicator results handled by the base class.
 * CalculateFinalError fills both results from the set points, but only when the test data is a
 * JBT6302_2016_TestData whose TestItemOfTeletransmissionSignal is checked. JudgeCalculateResult
 * then folds them into the overall status under that same condition.
 * SetTeletransmissionSignalEnabled switches the two results on or off and pushes the same flag
 * down through every set point, round trip, and ascending and descending reading, keeping the
 * result items and the set-point data in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JBT6302_2016_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        #region==================== Constructor =====================

        public JBT6302_2016_IndicatorTestDataItem(TestDataBase testData)
            :base(testData)
        {
        }

        #endregion================= Constructor =====================
        public override Type SetPointDataReflectionType
        {
            get { return typeof(TransformerWindingThermometer2016SetPointDataFinalResult); }
        }

        /// <summary>
        /// Kept apart from InnerTestItem so that JudgeCalculateResult counts these two results only
        /// when teletransmission is checked; a new list is built on each read.
        /// </summary>
        protected List<TestResultItemWithError> TeletransmissionSignalInnerTestItem
        {
            get
            {
                return new List<TestResultItemWithError>
                { TestItemOfReadingError_TeletransmissionSignal,TestItemOfReadingError_BetweenTwoResults};
            }
        }

        /// <summary>
        /// Created with the instance, as is the between-two-results item, so the null checks in
        /// SetTeletransmissionSignalEnabled only matter after a setter assigns null.
        /// </summary>
        public TestResultItemWithError TestItemOfReadingError_TeletransmissionSignal
        {
            get { return _TestItemOfReadingError_TeletransmissionSignal; }
            set
            {
                SetPropertyValue(ref _TestItemOfReadingError_TeletransmissionSignal,
                    value, () => this.TestItemOfReadingError_TeletransmissionSignal);
            }
        }
        private TestResultItemWithError _TestItemOfReadingError_TeletransmissionSignal = new TestResultItemWithError();

        public TestResultItemWithError TestItemOfReadingError_BetweenTwoResults
        {
            get { return _TestItemOfReadingError_BetweenTwoResults; }
            set
            {
                SetPropertyValue(ref _TestItemOfReadingError_BetweenTwoResults,
                    value, () => this.TestItemOfReadingError_BetweenTwoResults);
            }
        }
        private TestResultItemWithError _TestItemOfReadingError_BetweenTwoResults = new TestResultItemWithError();

        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            base.CalculateFinalError(noPassContentStringBuilder);
            // When the test data is of another type or teletransmission is off, both
            // teletransmission results keep whatever values and status they already had.
            var testDataItem = TestData as JBT6302_2016_TestData;
            if (testDataItem!=null&& testDataItem.TestItemOfTeletransmissionSignal!=null&&
                testDataItem.TestItemOfTeletransmissionSignal.IsCheck==true)
            {
                // Worst case by absolute value of the teletransmission reading error, with the
                // sign kept: set points at 0.4 and -0.6 select -0.6. The lambda dereferences the
                // result of the as cast, so every set point must be a
                // TransformerWindingThermometer2016SetPointDataFinalResult.
                var transformerWindingThermometer2016SetPointDataMaxReadingError = SetPointDatas
                    .OrderByDescending(t => Math.Abs(
                    (t as TransformerWindingThermometer2016SetPointDataFinalResult).
                    MaxReadingError_TeletransmissionSignal))
                    .FirstOrDefault() as TransformerWindingThermometer2016SetPointDataFinalResult;
                if (transformerWindingThermometer2016SetPointDataMaxReadingError!=null)
                {
                    TestItemOfReadingError_TeletransmissionSignal.Error = transformerWindingThermometer2016SetPointDataMaxReadingError.MaxReadingError_TeletransmissionSignal;
                    TestItemOfReadingError_TeletransmissionSignal.ErrorStr = transformerWindingThermometer2016SetPointDataMaxReadingError.MaxReadingErrorStr_TeletransmissionSignal;
                    TestItemOfReadingError_TeletransmissionSignal.Tolerance = transformerWindingThermometer2016SetPointDataMaxReadingError.ToleranceOfMaxReadingError_TeletransmissionSignal;
                }
                // Status starts at Pass and drops to UnPass if any set point's teletransmission
                // reading check is not true; an empty set-point list stays Pass. The localized
                // message receives the tolerance first, then the error string, then the unit.
                TestItemOfReadingError_TeletransmissionSignal.TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                if (!SetPointDatas.All(t => (t as TransformerWindingThermometer2016SetPointDataFinalResult).IsReadingErrorPassed_TeletransmissionSignal==true))
                {
                    TestItemOfReadingError_TeletransmissionSignal.TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(
    string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TELETRANSMISSIONSIGNAL_ERROR"),
                    TestItemOfReadingError_TeletransmissionSignal.Tolerance.BindingString,
                    TestItemOfReadingError_TeletransmissionSignal.ErrorStr,
                    transformerWindingThermometer2016SetPointDataMaxReadingError.MaxReadingErrorUnitStr));
                }


                // Same worst-case selection, this time on the error between the two results.
                var transformerWindingThermometer2016SetPointDataMaxReadingErrorBetweenTwoResult = SetPointDatas
                    .OrderByDescending(t => Math.Abs(
                    (t as TransformerWindingThermometer2016SetPointDataFinalResult).
                    MaxReadingErrorBetweenTwoResult))
                    .FirstOrDefault() as TransformerWindingThermometer2016SetPointDataFinalResult;
                if (transformerWindingThermometer2016SetPointDataMaxReadingErrorBetweenTwoResult!=null)
                {
                    TestItemOfReadingError_BetweenTwoResults.Error = transformerWindingThermometer2016SetPointDataMaxReadingErrorBetweenTwoResult.MaxReadingErrorBetweenTwoResult;
                    TestItemOfReadingError_BetweenTwoResults.ErrorStr = transformerWindingThermometer2016SetPointDataMaxReadingErrorBetweenTwoResult.MaxReadingErrorBetweenTwoResultString;
                    TestItemOfReadingError_BetweenTwoResults.Tolerance = transformerWindingThermometer2016SetPointDataMaxReadingErrorBetweenTwoResult.ToleranceOfMaxReadingErrorBetweenTwoResult;
                }
                TestItemOfReadingError_BetweenTwoResults.TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                // Set points flagged IsExcludeDownTripPoint count as passing whatever their
                // hysteresis flag says; the others must report
                // IsHysteresisErrorPassed_TeletransmissionSignal as true. The unit string in this
                // message comes from the set point chosen in the first block.
                if (!SetPointDatas.All(t => (t as TransformerWindingThermometer2016SetPointDataFinalResult).IsExcludeDownTripPoint||
                    (t as TransformerWindingThermometer2016SetPointDataFinalResult).IsHysteresisErrorPassed_TeletransmissionSignal==true))
                {
                    TestItemOfReadingError_BetweenTwoResults.TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(
    string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TELETRANSMISSIONSIGNAL_INDICATION_ERROR"),
                    TestItemOfReadingError_BetweenTwoResults.Tolerance.BindingString,
                    TestItemOfReadingError_BetweenTwoResults.ErrorStr,
                    transformerWindingThermometer2016SetPointDataMaxReadingError.MaxReadingErrorUnitStr));
                }
            }
        }

        /// <summary>
        /// Sets the overall status to Pass when every inner result is Pass or NotCalibration and,
        /// if teletransmission is checked, both teletransmission results are as well. Otherwise the
        /// status becomes InCalibration when any InnerTestItem result is still InCalibration, and
        /// UnPass if none is; only InnerTestItem is searched for InCalibration. For example, inner
        /// results Pass and NotCalibration together with a teletransmission result of UnPass give
        /// UnPass.
        /// </summary>
        protected override void JudgeCalculateResult()
        {
            var dutResult = InnerTestItem.All(item => item.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.Pass
                || item.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration);
            var testDataItem = TestData as JBT6302_2016_TestData;
            if (testDataItem != null && testDataItem.TestItemOfTeletransmissionSignal != null &&
                testDataItem.TestItemOfTeletransmissionSignal.IsCheck == true)
            {
                var teletransmissionSignalResult = TeletransmissionSignalInnerTestItem.All(item => item.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.Pass
                || item.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration);
                // The & operator on two bools gives false if either side is false; both values are
                // already computed at this point.
                dutResult = dutResult & teletransmissionSignalResult;
            }
            if (dutResult)
                TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
            else
            {
                if (InnerTestItem.Any(item => item.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.InCalibration))
                TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
                else
                TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
            }
        }

        /// <summary>
        /// 是否启用远传
        /// </summary>
        /// <param name="enable"></param>
        public void SetTeletransmissionSignalEnabled(bool enable)
        {
            // Enabling puts each result back to InCalibration so it waits for a new calculation;
            // disabling marks it NotCalibration, which JudgeCalculateResult treats like Pass.
            if (TestItemOfReadingError_TeletransmissionSignal!=null)
            {
                TestItemOfReadingError_TeletransmissionSignal.IsCheck = enable;
                TestItemOfReadingError_TeletransmissionSignal.TestItemStatus = enable ? MetrologyBase.CalibrationRecordTestItemStatus.InCalibration :
                    MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            }
            if (TestItemOfReadingError_BetweenTwoResults!=null)
            {
                TestItemOfReadingError_BetweenTwoResults.IsCheck = enable;
                TestItemOfReadingError_BetweenTwoResults.TestItemStatus = enable ? MetrologyBase.CalibrationRecordTestItemStatus.InCalibration :
                    MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            }
            if (SetPointDatas!=null&&SetPointDatas.Count>0)
            {
                // The foreach casts each element to
                // TransformerWindingThermometer2016SetPointDataFinalResult, so a set point of any
                // other type throws InvalidCastException.
                foreach (TransformerWindingThermometer2016SetPointDataFinalResult item in SetPointDatas)
                {
                    item.IsTeletransmissionSignalEnable = enable;
                    if (item.RoundTripSetPointData != null && item.RoundTripSetPointData.Count > 0)
                    {
                        // The flag reaches three levels: the final result, each of its round
                        // trips, and the ascending and descending readings of each round trip, the
                        // last two only when present.
                        foreach (TransformerWindingThermometer2016RoundTripSetPointData roundTripItem in item.RoundTripSetPointData)
                        {
                            roundTripItem.IsTeletransmissionSignalEnable = enable;
                            if (roundTripItem.AscSetPointData != null)
                                (roundTripItem.AscSetPointData as TransformerWindingThermometer2016SetPointData).IsTeletransmissionSignalEnable = enable;
                            if (roundTripItem.DescSetPointData != null)
                                (roundTripItem.DescSetPointData as TransformerWindingThermometer2016SetPointData).IsTeletransmissionSignalEnable = enable;
                        }
                    }
                }
            }
        }
    }
}
