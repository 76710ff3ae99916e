/*
 * Holds the furnace uniformity calibration results for one test: an axial uniformity item and a
 * radial uniformity item, both filled from the per-set-point furnace data. CalculateFinalError
 * scans the set points, copies each direction's largest-magnitude deviation into its result item,
 * and then marks both items as passed. InnerTestItem exposes the two items to the base class as
 * one collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 检定标准：JJG 351-1996《工业铂、铜热电阻检定规程》
    /// 校准项目：炉体均匀性+稳定度
    /// 校准计量标准器：标准铂铑10-铂热电偶
    /// </summary>
    [Serializable] //可序列化
    public class JJG351_1996_CalibrationFurnaceTestDataItem : TestDataItemBase<CalibrationFurnaceSetPointData>
    {
        /// <summary>
        /// Fixes this item's temperature category to the calibration furnace.
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.CalibrationFurnace; }
        }

        /// <summary>
        /// Reports the same set-point type that is used as the generic argument of the base class.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof (CalibrationFurnaceSetPointData);}
        }

        #region 属性
        private TestResultItemWithError _TestItemOfAxialUniformity;
        /// <summary>
        /// 炉体轴向均匀性
        /// </summary>
        public TestResultItemWithError TestItemOfAxialUniformity
        {
            get { return _TestItemOfAxialUniformity; }
            set
            {
                // Assignment goes through the base helper, with the lambda naming this property.
                SetPropertyValue(ref _TestItemOfAxialUniformity, value, () => TestItemOfAxialUniformity);
            }
        }

        private TestResultItemWithError _TestItemOfRadialUniformity;
        /// <summary>
        /// 炉体径向均匀性
        /// </summary>
        public TestResultItemWithError TestItemOfRadialUniformity
        {
            get { return _TestItemOfRadialUniformity; }
            set
            {
                SetPropertyValue(ref _TestItemOfRadialUniformity, value, () => TestItemOfRadialUniformity);
            }
        }

        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A new collection is built on each read, always axial first, then radial, holding
                // whatever the fields contain at that moment.
                var temp = new ObservableCollection<TestResultItemBase>
                               {TestItemOfAxialUniformity, TestItemOfRadialUniformity};
                return temp;
            }
        }

        #endregion

        /// <summary>
        /// 传入试验数据
        /// </summary>
        /// <param name="testData"></param>
        public JJG351_1996_CalibrationFurnaceTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        /// <summary>
        /// 计算最终误差
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            // The set point is chosen by absolute value, but the signed deviation is kept; for
            // deviations 0.3, -0.5 and 0.2, -0.5 is stored. The sort is stable, so on a tie the
            // earlier set point wins, and an empty list yields null and leaves the item unchanged.
            var temp = SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxAxialDeviation)).FirstOrDefault();
            if (temp != null)
            {
                TestItemOfAxialUniformity.Error = temp.MaxAxialDeviation;
                TestItemOfAxialUniformity.ErrorStr = temp.MaxAxialDeviationString;
            }
            temp = SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxRadialDeviation)).FirstOrDefault();
            if (temp != null)
            {
                TestItemOfRadialUniformity.Error = temp.MaxRadialDeviation;
                TestItemOfRadialUniformity.ErrorStr = temp.MaxRadialDeviationString;
            }

            // Both items are set to Pass after the copy, whatever the deviation values, including
            // when there are no set points.
            TestItemOfAxialUniformity.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            TestItemOfRadialUniformity.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
        }
    }
}
