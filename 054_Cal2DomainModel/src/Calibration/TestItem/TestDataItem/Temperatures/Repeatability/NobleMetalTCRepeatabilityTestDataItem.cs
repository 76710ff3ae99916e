/*
 * Repeatability test item for the NobleMetalTC case. The base class supplies all of its setup and
 * its repeatability calculations. This class only names NobleMetalTCSetPointDataFinalResult as its
 * set-point data type and passes the test data straight to the base constructor.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability
{
    /// <summary>
    /// 金属丝热电偶的重复性测试项。
    /// </summary>
    [Serializable]
    public class NobleMetalTCRepeatabilityTestDataItem:TemperatureRepeatabilityTestDataItemBase
    {
        /// <summary>
        /// 设定点数据的类型。
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            // Returns the type itself. No set-point data instance is created here.
            get { return typeof(NobleMetalTCSetPointDataFinalResult); }
        }

        /// <summary>
        /// 初始化数据。
        /// </summary>
        /// <param name="testData">测试数据。</param>
        public NobleMetalTCRepeatabilityTestDataItem(TestDataBase testData)
            : base(testData)
        {
            
        }
    }
}
