/*
 * Abstract base for temperature-instrument repeatability items. It reports itself as an Indicator
 * item and exposes one inner result, the repeatability error. CalculateSetPointFinalError hands
 * each set point's repeatability calculation to the set-point data. CalculateFinalError then folds
 * all set points into the one inner result. It reports the set point with the largest absolute
 * repeatability, and it fails the result, adding a localized message to the caller's builder, if
 * any set point has not passed. The constructor creates the inner result only while IsCheck is
 * false, and CalculateFinalError needs it to be set.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability
{
    /// <summary>
    /// 温度检测仪表的重复性测试项基类。
    /// </summary>
    [Serializable]
    public abstract class TemperatureRepeatabilityTestDataItemBase : TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase>
    {
        /// <summary>
        /// 重复性误差的计量项。
        /// </summary>
        private TestResultItemWithError _TestItemOfRepeatabilityError = null;

        /// <summary>
        /// 温度检测仪表的计量项类型，为指示或标准仪器。
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            // Fixed to Indicator for this base; the NobleMetalTC subclass does not change it.
            get { return TemperatureCalibrationItemType.Indicator; }
        }

        /// <summary>
        /// 内部项目，用于批量操作。
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            // A fresh single-item collection is built on each read, holding the current
            // repeatability result.
            get { return new ObservableCollection<TestResultItemBase>() { TestItemOfRepeatabilityError }; }
        }

        /// <summary>
        /// 重复性误差的计量项。
        /// </summary>
        public TestResultItemWithError TestItemOfRepeatabilityError
        {
            get { return _TestItemOfRepeatabilityError; }
            set { SetPropertyValue(ref _TestItemOfRepeatabilityError, value, () => this.TestItemOfRepeatabilityError); }
        }

        /// <summary>
        /// 初始化测试项数据。
        /// </summary>
        /// <param name="testData">测试数据。</param>
        public TemperatureRepeatabilityTestDataItemBase(TestDataBase testData)
            : base(testData)
        {
            // An item unchecked for now still gets its (unchecked) result item, since a later
            // profile can check it. The record creates the checked one.
            if (!IsCheck)
                TestItemOfRepeatabilityError = new TestResultItemWithError("RepeatabilityTest");
        }

        #region ITestDataItem 成员

        /// <summary>
        /// 计算设定点的检定误差。
        /// </summary>
        /// <param name="SetPointData">设定点数据。</param>
        /// <returns>是否计算成功。</returns>
        public override bool CalculateSetPointFinalError(TemperatureDUTSetPointDataFinalResultBase SetPointData)
        {
            // The set-point data does the calculation itself, and its success flag is returned
            // unchanged.
            return SetPointData.CalculateRepeatability();
        }

        /// <summary>
        /// 计算检定最终误差。
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            // The set point with the largest absolute repeatability is picked, but its signed
            // value is stored. For repeatabilities 0.3, -0.5 and 0.2, Error becomes -0.5. On a tie
            // the earlier set point wins, because OrderByDescending keeps the original order. With
            // no set points the result fields keep their old values.
            var MaxSetPointData = SetPointDatas.OrderByDescending(t => Math.Abs(t.Repeatability)).FirstOrDefault();
            if (MaxSetPointData != null)
            {
                TestItemOfRepeatabilityError.Error = MaxSetPointData.Repeatability;
                TestItemOfRepeatabilityError.ErrorStr = MaxSetPointData.RepeatabilityString;
                TestItemOfRepeatabilityError.Tolerance = MaxSetPointData.ToleranceOfRepeatability;
            }

            // The status is reset to Pass first, so an UnPass from an earlier run does not carry
            // over when every set point now passes.
            TestItemOfRepeatabilityError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            // A null IsRepeatabilityPassed counts as failing. No set points at all gives Pass.
            if (!SetPointDatas.All(t => t.IsRepeatabilityPassed == true))
            {
                TestItemOfRepeatabilityError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                // MaxSetPointData cannot be null here, because an empty SetPointDatas passes the
                // All check above. The message always quotes the largest-repeatability set point,
                // even when a different set point is the one that failed.
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATUREREPEATABILITY_UNQUALIFIED_MSG"), TestItemOfRepeatabilityError.ErrorStr, TestItemOfRepeatabilityError.Tolerance.BindingString, MaxSetPointData.MaxRepeatabilityUnitStr));
            }
        }

        #endregion
    }
}
