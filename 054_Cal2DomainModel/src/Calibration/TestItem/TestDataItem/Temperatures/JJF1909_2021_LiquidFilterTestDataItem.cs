/*
 * Ties the indicator and switch variants of the pressure-filled thermometer to their set-point
 * data types through SetPointDataReflectionType. Both constructors only hand the test data to the
 * base class. Unlike the bimetal switch item, this switch variant does not override InnerTestItem.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 压力式温度计校准规范(指针式)
    /// </summary>
    [Serializable]
    public class JJF1909_2021_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        /// <summary>
        /// The indicator and switch variants return different types, so swapping them would bind
        /// the wrong set-point data.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(PressureFilledThermometerSetPointDataFinalResult);
            }

        }
        public JJF1909_2021_IndicatorTestDataItem(TestDataBase testData) : base(testData) { }
    }

    /// <summary>
    /// 压力式温度计校准规范(带开关)
    /// </summary>
    [Serializable]
    public class JJF1909_2021_SwitchTestDataItem :TemperatureSwitchTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(PressureFilledThermometerSwitchSetPointData);
            }

        }
        public JJF1909_2021_SwitchTestDataItem(TestDataBase testData) : base(testData) { }
    }
}
