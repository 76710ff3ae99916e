/*
 * Holds the thermostatic bath results: stability, uniformity, and temperature increasing and
 * decreasing rate. For each figure, CalculateFinalError finds the set point with the largest
 * absolute deviation and copies that point's value and display text into the matching result item.
 * It then sets all four items to Pass. InnerTestItem gathers the four result items for the base
 * class.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// The generic base types the set points as ThermostaicBathSetPointData, so their deviations
    /// can be read without casts.
    /// </summary>
    [Serializable]
    public class JJF1030_2023_ThermostaticBathTestDataItem : TestDataItemBase<ThermostaicBathSetPointData>
    {
        #region Properties
        /// <summary>
        /// 获取检定项目类型
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            // Identifies this item to the base class as the thermostatic bath kind.
            get { return TemperatureCalibrationItemType.ThermostaticBath; }
        }

        public override System.Type SetPointDataReflectionType
        {
            get
            {
                return typeof(ThermostaicBathSetPointData);
            }
        }

        /// <summary>
        /// 内部的试验项次
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A fresh collection is built on each read from the four current property values,
                // so a replaced property shows up the next time this is read.
                return new ObservableCollection<TestResultItemBase>
                    {
                        TestItemOfStability,
                        TestItemOfUniformity,
                        TestItemOfTemperatureIncreasingRate,
                        TestItemOfTemperatureDecreasingRate
                    };
            }
        }

        /// <summary>
        /// Receives the stability deviation and fluctuation of the worst point. Like the other
        /// result items, it is marked XmlIgnore and so left out of XmlSerializer output.
        /// </summary>
        private ThermostaticBathStabilityTestItem _TestItemOfStability;
        [XmlIgnore]
        public ThermostaticBathStabilityTestItem TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set
            {
                SetPropertyValue<ThermostaticBathStabilityTestItem>
                    (ref _TestItemOfStability, value, () => this.TestItemOfStability);
            }
        }

        private ThermostaticBathUniformityTestItem _TestItemOfUniformity;
        [XmlIgnore]
        public ThermostaticBathUniformityTestItem TestItemOfUniformity
        {
            get { return _TestItemOfUniformity; }
            set
            {
                SetPropertyValue<ThermostaticBathUniformityTestItem>
                    (ref _TestItemOfUniformity, value, () => this.TestItemOfUniformity);
            }
        }

        /// <summary>
        /// The increasing and decreasing rate items share one type. CalculateFinalError sets only
        /// their status.
        /// </summary>
        private ThermostaticBathControlRateTestItem _TestItemOfTemperatureIncreasingRate;
        [XmlIgnore]
        public ThermostaticBathControlRateTestItem TestItemOfTemperatureIncreasingRate
        {
            get { return _TestItemOfTemperatureIncreasingRate; }
            set
            {
                SetPropertyValue<ThermostaticBathControlRateTestItem>
                    (ref _TestItemOfTemperatureIncreasingRate, value, () => this.TestItemOfTemperatureIncreasingRate);
            }
        }

        private ThermostaticBathControlRateTestItem _TestItemOfTemperatureDecreasingRate;
        [XmlIgnore]
        public ThermostaticBathControlRateTestItem TestItemOfTemperatureDecreasingRate
        {
            get { return _TestItemOfTemperatureDecreasingRate; }
            set
            {
                SetPropertyValue<ThermostaticBathControlRateTestItem>
                    (ref _TestItemOfTemperatureDecreasingRate, value, () => this.TestItemOfTemperatureDecreasingRate);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="testData">所属的试验数据对象</param>
        public JJF1030_2023_ThermostaticBathTestDataItem(TestDataBase testData) : base(testData) { }
        #endregion

        #region Methods
        /// <summary>
        /// 计算本次检定的最终误差，换言之最终确定的误差在这个方法获取
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            #region 稳定性
            // 波动性（最大误差点数据）
            var sp = SetPointDatas.OrderByDescending(t => Math.Abs(t.StabilityDeviation)).FirstOrDefault();
            // The largest-magnitude point is chosen with its sign kept: deviations 0.05, -0.12 and
            // 0.08 select -0.12. An empty list gives null, and the stability item keeps its
            // previous values. The fluctuation fields are copied from the same point rather than
            // found by a separate search.
            if (null != sp)
            {
                this.TestItemOfStability.StabilityDeviation = sp.StabilityDeviation;
                this.TestItemOfStability.StabilityDeviationString = sp.StabilityDeviationString;
                this.TestItemOfStability.TemperatureFluctuation = sp.TemperatureFluctuation;
                this.TestItemOfStability.TemperatureFluctuationString = sp.TemperatureFluctuationString;
            }
            #endregion

            #region 均匀性
            // 上层面最大偏差（最大误差点数据）
            sp = SetPointDatas.OrderByDescending(t => Math.Abs(t.UpperPlaneMaxDeviation_T)).FirstOrDefault();
            // Upper plane, lower plane and working range are each searched separately, so the
            // three values may come from three different set points.
            if (null != sp)
            {
                this.TestItemOfUniformity.UpperPlaneMaxDeviation = sp.UpperPlaneMaxDeviation_T;
                this.TestItemOfUniformity.UpperPlaneMaxDeviationString = sp.UpperPlaneMaxDeviation_TString;
            }

            // 下层面最大偏差（最大误差点数据）
            sp = SetPointDatas.OrderByDescending(t => Math.Abs(t.LowerPlaneMaxDeviation_T)).FirstOrDefault();
            if (null != sp)
            {
                this.TestItemOfUniformity.LowerPlaneMaxDeviation = sp.LowerPlaneMaxDeviation_T;
                this.TestItemOfUniformity.LowerPlaneMaxDeviationString = sp.LowerPlaneMaxDeviation_TString;
            }

            // 工作区域最大偏差（最大误差点数据）
            sp = SetPointDatas.OrderByDescending(t => Math.Abs(t.WorkingRangefMaxDeviation_T)).FirstOrDefault();
            if (null != sp)
            {
                this.TestItemOfUniformity.WorkingRangefMaxDeviation = sp.WorkingRangefMaxDeviation_T;
                this.TestItemOfUniformity.WorkingRangefMaxDeviationString = sp.WorkingRangefMaxDeviation_TString;
            }

            // Each status is set after the values are copied, and all four items end as Pass. This
            // method appends nothing to the caller's failure summary.
            TestItemOfStability.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            TestItemOfUniformity.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            TestItemOfTemperatureIncreasingRate.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            TestItemOfTemperatureDecreasingRate.TestItemStatus = CalibrationRecordTestItemStatus.Pass;

            #endregion
        }
        #endregion
    }
}
