/*
 * Supplies the temperature switch item for a test. It fixes the set-point data type to
 * TemperatureSwitchSetPointData and hands the owning test data to its base class, which provides
 * every remaining behaviour, so nothing is computed here.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 温度开关测试条目数据
    /// </summary>
    [Serializable]
    public class TemperatureSwitchTestDataItem : TemperatureSwitchTestDataItemBase
    {
        /// <summary>
        /// 统一的类型
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(TemperatureSwitchSetPointData); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="testData"></param>
        public TemperatureSwitchTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
