using System;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 电子式绕组温度指示器检定装置校准规范(JJF(鲁) 47-2016)
    /// 电远传信号显示仪检定试验数据
    /// </summary>
    [Serializable]
    public class JBT8450_2016_TeletransmissionSignalTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        #region Constructors
        /// <summary>
        /// 构造一个新的试验数据子项
        /// </summary>
        /// <param name="testData">所属的试验数据对象</param>
        public JBT8450_2016_TeletransmissionSignalTestDataItem(TestDataBase testData)
            : base(testData) {
        }
        #endregion
    }
}
