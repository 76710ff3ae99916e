/*
 * Indicator test data item that uses SheathedTCSetPointDataFinalResult as its set-point data type
 * and inherits all calculation from TemperatureIndicatorTestDataItemBase.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJG1262_2010_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get { return typeof(SheathedTCSetPointDataFinalResult); }
        }

        public JJG1262_2010_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
