/*
 * Summarises a thermostatic-bath calibration into two result items, stability and uniformity, by
 * taking the worst set point for each measured quantity. CalculateFinalError scans SetPointDatas
 * once per quantity. Each scan picks the point with the largest absolute value and copies that
 * point's signed number and display string into the matching result item. The two result items
 * live in private fields behind properties, and InnerTestItem returns them with stability first.
 * Both items must already be assigned before CalculateFinalError runs, because it writes into them
 * without creating them.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// JJF1030-2010《恒温液槽校准规范》检定数据项
    /// </summary>
    [Serializable]
    public class JJF1030_2010_ThermostaticBathTestDataItem : TestDataItemBase<ThermostaicBathSetPointData>
    {
        #region [私有变量]
        /// <summary>
        /// 稳定度检定结果项
        /// </summary>
        private ThermostaticBathStabilityTestItem _TestItemOfStability;
        /// <summary>
        /// 均匀度检定结果项
        /// </summary>
        private ThermostaticBathUniformityTestItem _TestItemOfUniformity;
        #endregion [私有变量]

        #region [实现抽象方法]

        /// <summary>
        /// 温度计量设备类别常量
        /// </summary>
        protected override  TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            // Fixed category for this data item; the base class reads it through this override.
            get { return TemperatureCalibrationItemType.ThermostaticBath; }
        }

        /// <summary>
        /// 检定点类型化
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(ThermostaicBathSetPointData); }
        }

        /// <summary>
        /// 检定结果具体项
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A new collection is built on every read, so adding to or removing from the
                // returned collection does not change which items this object holds.
                return new ObservableCollection<TestResultItemBase>()
                    {
                        //稳定度
                        TestItemOfStability,
                        //温场均匀度(轴向)
                        TestItemOfUniformity
                    };
            }
        }

        #endregion [实现抽象方法]

        #region [公共属性]
        /// <summary>
        /// 稳定度检定结果项
        /// </summary>
        public ThermostaticBathStabilityTestItem TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { this.SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }
        /// <summary>
        /// 温场均匀度(轴向)
        /// </summary>
        public ThermostaticBathUniformityTestItem TestItemOfUniformity
        {
            get { return _TestItemOfUniformity; }
            set { this.SetPropertyValue(ref _TestItemOfUniformity, value, () => TestItemOfUniformity); }
        }
        #endregion [公共属性]

        #region [公共方法]
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testData">检定数据项所属的检定数据</param>
        public JJF1030_2010_ThermostaticBathTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        /// <summary>
        /// 计算最终误差的实现
        /// 请根据不同的规程进行不同的实现
        /// </summary>
        /// <param name="noPassContentStringBuilder">计算失败内容</param>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            //检定点的最大稳定性偏差
            var setPointDataItemOfMaxStabilityDeviation = SetPointDatas.OrderByDescending(t => Math.Abs(t.StabilityDeviation)).FirstOrDefault();
            // The set point is chosen by absolute value but keeps its sign: with stability
            // deviations -0.08 and 0.05, the first point wins and -0.08 is stored.
            // OrderByDescending is stable, so on a tie the earlier point wins. The result is null
            // only when SetPointDatas is empty, and then the result item keeps its previous
            // values.
            if (setPointDataItemOfMaxStabilityDeviation != null)
            {
                // The number, display string and fluctuation all come from the same set point, the
                // one with the largest stability deviation. Fluctuation is not searched on its
                // own.
                TestItemOfStability.StabilityDeviation = setPointDataItemOfMaxStabilityDeviation.StabilityDeviation;
                TestItemOfStability.StabilityDeviationString = setPointDataItemOfMaxStabilityDeviation.StabilityDeviationString;
                TestItemOfStability.TemperatureFluctuation = setPointDataItemOfMaxStabilityDeviation.TemperatureFluctuation;
                TestItemOfStability.TemperatureFluctuationString = setPointDataItemOfMaxStabilityDeviation.TemperatureFluctuationString;
            }

            //上平面检定点的最大参考平面均匀性
            var setPointDataItemOfMaxUpperPlaneMaxDeviation_T = SetPointDatas.OrderByDescending(t => Math.Abs(t.UpperPlaneMaxDeviation_T)).FirstOrDefault();
            // Each plane is searched on its own, so the upper, lower and working-range results can
            // come from different set points. For example, point A may hold the largest
            // upper-plane value while point B holds the largest lower-plane value.
            if (setPointDataItemOfMaxUpperPlaneMaxDeviation_T != null)
            {
                TestItemOfUniformity.UpperPlaneMaxDeviation = setPointDataItemOfMaxUpperPlaneMaxDeviation_T.UpperPlaneMaxDeviation_T;
                TestItemOfUniformity.UpperPlaneMaxDeviationString = setPointDataItemOfMaxUpperPlaneMaxDeviation_T.UpperPlaneMaxDeviation_TString;
            }

            //下平面检定点的最大参考平面均匀性
            var setPointDataItemOfMaxLowerPlaneMaxDeviation_T = SetPointDatas.OrderByDescending(t => Math.Abs(t.LowerPlaneMaxDeviation_T)).FirstOrDefault();
            if (setPointDataItemOfMaxLowerPlaneMaxDeviation_T != null)
            {
                TestItemOfUniformity.LowerPlaneMaxDeviation = setPointDataItemOfMaxLowerPlaneMaxDeviation_T.LowerPlaneMaxDeviation_T;
                TestItemOfUniformity.LowerPlaneMaxDeviationString = setPointDataItemOfMaxLowerPlaneMaxDeviation_T.LowerPlaneMaxDeviation_TString;
            }

            //工作区域(深度)检定点的最大参考平面均匀性
            var setPointDataItemOfMaxWorkingRangefMaxDeviation_T = SetPointDatas.OrderByDescending(t => Math.Abs(t.WorkingRangefMaxDeviation_T)).FirstOrDefault();
            if (setPointDataItemOfMaxWorkingRangefMaxDeviation_T != null)
            {
                // Same pick-by-absolute-value rule as above, applied to the working-range
                // deviation.
                TestItemOfUniformity.WorkingRangefMaxDeviation = setPointDataItemOfMaxWorkingRangefMaxDeviation_T.WorkingRangefMaxDeviation_T;
                TestItemOfUniformity.WorkingRangefMaxDeviationString = setPointDataItemOfMaxWorkingRangefMaxDeviation_T.WorkingRangefMaxDeviation_TString;
            }

            // No tolerance is checked here, so both items always end as Pass and nothing is
            // appended to noPassContentStringBuilder.
            TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            TestItemOfUniformity.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
        }

        #endregion [公共方法]
    }
}
