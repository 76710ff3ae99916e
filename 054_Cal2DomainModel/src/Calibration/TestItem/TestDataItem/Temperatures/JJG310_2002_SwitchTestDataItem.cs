/*
 * Switch test data item that uses PressureFilledThermometerSwitchSetPointData as its set-point
 * data type and inherits all behaviour from TemperatureSwitchTestDataItemBase.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJG310_2002_SwitchTestDataItem : TemperatureSwitchTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get { return typeof(PressureFilledThermometerSwitchSetPointData); }
        }

        public JJG310_2002_SwitchTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
