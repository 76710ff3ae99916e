/*
 * Switch test data item for this winding temperature indicator specification. It adds nothing to
 * TemperatureSwitchTestDataItemBase except the set point type it reports.
 */
using System;
namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 电子式绕组温度指示器检定装置校准规范(JJF(鲁) 47-2016)
    /// 开关试验数据
    /// </summary>
    [Serializable]
    public class JBT8450_2016_SwitchTestDataItem : TemperatureSwitchTestDataItemBase
    {
        #region Properties

        /// <summary>
        /// Names TransformerWindingThermometerSwitchSetPointData as the type used for this item's
        /// set points.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(Calibration.SetPointData.Temperatures.TransformerWindingThermometerSwitchSetPointData);
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// 构造一个新的试验数据子项
        /// </summary>
        /// <param name="testData">所属的试验数据对象</param>
        public JBT8450_2016_SwitchTestDataItem(Calibration.TestData.TestDataBase testData)
            : base(testData) { }
        #endregion
    }
}
