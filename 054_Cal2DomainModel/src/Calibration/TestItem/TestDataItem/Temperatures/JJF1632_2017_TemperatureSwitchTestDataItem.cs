/*
 * Evaluates a temperature switch calibration under two result items, set point error and
 * differential gap, using per-point data of type TemperatureSwitchActionRecoverySetPointData.
 * Calculate first clears earlier results and then calls CalculateAllSetPointData. When that
 * succeeds, CalculateFinalError reduces the points to the worst value for each item and judges it,
 * and JudgeCalculateResult runs last. Each failed item appends one localized line to the caller's
 * StringBuilder. GetMaxDeadBandDeviation reports the worst dead band deviation as text and sets no
 * status.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJF1632_2017_TemperatureSwitchTestDataItem : TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>
    {
        #region 需要序列化保存的值


        /// <summary>
        /// Result holder for the set point error item; its IsCheck flag decides whether
        /// CalculateFinalError judges the item or clears its result.
        /// </summary>
        TestResultItemWithError _TestItemOfSetPointError;
        public TestResultItemWithError TestItemOfSetPointError
        {
            get { return _TestItemOfSetPointError; }
            set { SetPropertyValue(ref _TestItemOfSetPointError, value, () => TestItemOfSetPointError); }
        }

        /// <summary>
        /// Result holder for the differential gap item, judged or cleared the same way as the set
        /// point error item.
        /// </summary>
        TestResultItemWithError _TestItemOfDifferentialGap;
        public TestResultItemWithError TestItemOfDifferentialGap
        {
            get { return _TestItemOfDifferentialGap; }
            set { SetPropertyValue(ref _TestItemOfDifferentialGap, value, () => TestItemOfDifferentialGap); }
        }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJF1632_2017_TemperatureSwitchTestDataItem(TestData.TestDataBase testData)
            : base(testData)
        {

        }

        /// <summary>
        /// 反射数据类型
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(TemperatureSwitchActionRecoverySetPointData); }
        }
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.Switch; }
        }

        /// <summary>
        /// A new collection is built on every read, holding both items in this order, so changing
        /// the returned collection does not replace the stored properties.
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                return new ObservableCollection<TestResultItemBase>() { TestItemOfSetPointError, TestItemOfDifferentialGap };
            }
        }

        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            if (TestItemOfSetPointError.IsCheck)
            {
                // 设定值误差项
                var maxErrTemp = SetPointDatas.OrderByDescending(t => Math.Abs(t.SetPointError)).FirstOrDefault();

                // The point is chosen by the largest absolute error, but the signed value is
                // stored: with errors -0.8 and 0.5 the -0.8 point wins and Error becomes -0.8.
                // With no set points, Error, ErrorStr and Tolerance keep their previous values.
                if (maxErrTemp != null)
                {
                    TestItemOfSetPointError.Error = maxErrTemp.SetPointError;
                    TestItemOfSetPointError.ErrorStr = maxErrTemp.SetPointErrorString;
                    TestItemOfSetPointError.Tolerance = maxErrTemp.ToleranceOfSetPointError;
                }

                // An item marked as not calibrated keeps that status and is not judged; the
                // differential gap item below is still evaluated in that case.
                bool isSetPointErrorNotCalibration = TestItemOfSetPointError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;

                if (!isSetPointErrorNotCalibration)
                    TestItemOfSetPointError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                // Any point whose pass flag is null or false fails the item. With no set points
                // All returns true, so the item stays Pass.
                if (!isSetPointErrorNotCalibration && !SetPointDatas.All(t => t.IsSetPointErrorPassed.HasValue && t.IsSetPointErrorPassed.Value))
                {
                    TestItemOfSetPointError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;

                    // 拼接不合格信息
                    noPassContentStringBuilder.AppendLine(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINT_UNQUALIFIED_JJF1632_MSG"),
                        TestItemOfSetPointError.ErrorStr,
                        TestItemOfSetPointError.Tolerance.BindingString,
                        (TestData as TemperatureTestData).SetPointUnitString));
                }
            }
            else
            {
                // An unchecked item has its result cleared rather than kept from an earlier run.
                TestItemOfSetPointError.ClearResult();
            }

            if (TestItemOfDifferentialGap.IsCheck)
            {
                // 回差项
                var maxErrTemp = SetPointDatas.OrderByDescending(t => Math.Abs(t.DifferentialGap)).FirstOrDefault();

                // Same rule as the set point error: largest absolute gap chosen, signed gap
                // stored, previous values kept when there are no points.
                if (maxErrTemp != null)
                {
                    TestItemOfDifferentialGap.Error = maxErrTemp.DifferentialGap;
                    TestItemOfDifferentialGap.ErrorStr = maxErrTemp.DifferentialGapString;
                    TestItemOfDifferentialGap.Tolerance = maxErrTemp.ToleranceOfDifferentialGap;
                }

                // This return ends the whole method, so any code placed after this block would be
                // skipped whenever the gap item is marked not calibrated.
                if (TestItemOfDifferentialGap.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)
                    return;

                TestItemOfDifferentialGap.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                // A point with a null or false gap flag fails the item, and the message reuses the
                // set point unit of the temperature test data.
                if (!SetPointDatas.All(t => t.IsDifferentialGapPassed.HasValue && t.IsDifferentialGapPassed.Value))
                {
                    TestItemOfDifferentialGap.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;

                    // 拼接不合格信息
                    noPassContentStringBuilder.AppendLine(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SWITCH_UNQUALIFIED_JJF1632_MSG"),
                        TestItemOfDifferentialGap.ErrorStr,
                        TestItemOfDifferentialGap.Tolerance.BindingString,
                        (TestData as TemperatureTestData).SetPointUnitString));
                }
            }
            else
            {
                TestItemOfDifferentialGap.ClearResult();
            }
        }

        /// <summary>
        /// 死区偏差项最大值字符串
        /// </summary>
        /// <returns></returns>
        public string GetMaxDeadBandDeviation()
        {
            string strTemp = string.Empty;
            if (SetPointDatas != null)
            {
                // NaN deviations are excluded before ordering by absolute value; for -0.3, 0.2 and
                // NaN the -0.3 point's string is returned. If every value is NaN or there are no
                // points, the result is an empty string.
                var maxDeadBandDeviationTemp =
                    SetPointDatas.Where(spData => !double.IsNaN(spData.DeadBandDeviation)).OrderByDescending(t => Math.Abs(t.DeadBandDeviation)).FirstOrDefault();
                if (maxDeadBandDeviationTemp != null) strTemp = maxDeadBandDeviationTemp.DeadBandDeviationString;
            }
            return strTemp;
        }

        /// <summary>
        /// 运算每个点得到的数据
        /// </summary>
        public override bool Calculate(StringBuilder noPassContentStringBuilder)
        {
            // Results are cleared before the checks, so an unchecked item or a null builder still
            // ends with cleared results and a false return.
            ClearResultData();
            if (IsCheck && noPassContentStringBuilder != null)
            {
                // CalculateFinalError and JudgeCalculateResult run only when
                // CalculateAllSetPointData reports success, and item statuses are set before
                // JudgeCalculateResult is called.
                if (CalculateAllSetPointData(noPassContentStringBuilder))
                {
                    CalculateFinalError(noPassContentStringBuilder);
                    JudgeCalculateResult();
                    return true;
                }
            }

            return false;
        }
    }
}
