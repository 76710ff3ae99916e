/*
 * Indicator test data item that uses CheapMetalTCSetPointDataFinalResult as its set-point data
 * type and inherits all calculation from TemperatureIndicatorTestDataItemBase.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJF1637_2017_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get { return typeof(CheapMetalTCSetPointDataFinalResult); }
        }

        public JJF1637_2017_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
