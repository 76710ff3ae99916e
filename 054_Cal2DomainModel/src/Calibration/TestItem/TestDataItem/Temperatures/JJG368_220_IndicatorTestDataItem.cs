/*
 * Indicator test data item that uses TTCSetPointDataFinalResult as its set-point data type and
 * inherits all calculation from TemperatureIndicatorTestDataItemBase.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJG368_220_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get { return typeof(TTCSetPointDataFinalResult); }
        }

        public JJG368_220_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
