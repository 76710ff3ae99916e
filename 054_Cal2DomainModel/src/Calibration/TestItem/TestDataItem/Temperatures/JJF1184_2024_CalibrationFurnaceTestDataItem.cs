/*
 * Summarises a calibration furnace run under JJF1184-2024 into axial and radial uniformity
 * results. The logic is the same as the 2007 variant, but the set points are
 * JJF1184_2024_CalibrationFurnaceSetPointData. CalculateFinalError scans them once for the largest
 * absolute axial deviation and once for the largest absolute radial deviation. Each scan copies
 * the winning point's signed value and display string into its result item. InnerTestItem lists
 * axial before radial, and both items end as Pass without anything being written to the
 * StringBuilder.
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
    /// JJF1184-2024《干体温度校准器校准规范》检定数据项
    /// </summary>
    [Serializable]
    public class JJF1184_2024_CalibrationFurnaceTestDataItem : TestDataItemBase<JJF1184_2024_CalibrationFurnaceSetPointData>
    {
        #region [私有变量]
        /// <summary>
        /// 轴向均匀性检定结果项
        /// </summary>
        private TestResultItemWithError _TestItemOfAxialUniformity;
        /// <summary>
        /// 径向均匀性检定结果项
        /// </summary>
        private TestResultItemWithError _TestItemOfRadialUniformity;
        #endregion [私有变量]

        #region [实现抽象方法]

        /// <summary>
        /// 温度计量设备类别常量
        /// </summary>
        protected override  TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            // This shares the same category constant as the 2007 furnace item; only the set-point
            // type differs.
            get { return TemperatureCalibrationItemType.CalibrationFurnace; }
        }

        /// <summary>
        /// 检定点类型化
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(JJF1184_2024_CalibrationFurnaceSetPointData); }
        }

        /// <summary>
        /// 检定结果具体项
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A new collection is built on each read, always axial first and then radial.
                return new ObservableCollection<TestResultItemBase>()
                    {
                        //轴向均匀性
                        TestItemOfAxialUniformity,
                        //径向均匀性
                        TestItemOfRadialUniformity
                    };
            }
        }

        #endregion [实现抽象方法]

        #region [公共属性]
        /// <summary>
        /// 轴向均匀性检定结果项
        /// </summary>
        public TestResultItemWithError TestItemOfAxialUniformity
        {
            get { return _TestItemOfAxialUniformity; }
            set { this.SetPropertyValue(ref _TestItemOfAxialUniformity, value, () => TestItemOfAxialUniformity); }
        }
        /// <summary>
        /// 径向均匀性检定结果项
        /// </summary>
        public TestResultItemWithError TestItemOfRadialUniformity
        {
            get { return _TestItemOfRadialUniformity; }
            set { this.SetPropertyValue(ref _TestItemOfRadialUniformity, value, () => TestItemOfRadialUniformity); }
        }
        #endregion [公共属性]

        #region [公共方法]
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testData">检定数据项所属的检定数据</param>
        public JJF1184_2024_CalibrationFurnaceTestDataItem(TestDataBase testData)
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
            //检定点的最大轴向偏差
            var setPointDataItemOfMaxAxialZeroDeviation = SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxAxialZeroDeviation)).FirstOrDefault();
            // Selection uses the absolute value, but the stored error keeps its sign: deviations
            // 0.2 and -0.5 store -0.5. On ties the earlier set point wins, since OrderByDescending
            // is stable. With no set points the item is left unchanged.
            if (setPointDataItemOfMaxAxialZeroDeviation != null)
            {
                TestItemOfAxialUniformity.Error = setPointDataItemOfMaxAxialZeroDeviation.MaxAxialZeroDeviation;
                TestItemOfAxialUniformity.ErrorStr = setPointDataItemOfMaxAxialZeroDeviation.MaxAxialZeroDeviationString;
            }

            //检定点的最大径向偏差
            var setPointDataItemOfMaxRadialZeroDeviation = SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxRadialZeroDeviation)).FirstOrDefault();
            // This is a separate scan, so the radial result can come from a different set point
            // than the axial one.
            if (setPointDataItemOfMaxRadialZeroDeviation != null)
            {
                TestItemOfRadialUniformity.Error = setPointDataItemOfMaxRadialZeroDeviation.MaxRadialZeroDeviation;
                TestItemOfRadialUniformity.ErrorStr = setPointDataItemOfMaxRadialZeroDeviation.MaxRadialZeroDeviationString;
            }

            // No tolerance test happens here, so both items always finish as Pass.
            TestItemOfAxialUniformity.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            TestItemOfRadialUniformity.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
        }
        #endregion [公共方法]
    }
}
