/*
 * Binds the JJG226-2001 temperature indicator test data item to bimetal thermometer final-result
 * set-point data; every other behaviour is inherited from TemperatureIndicatorTestDataItemBase.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJG226_2001_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get { return typeof(BimetalThermometerSetPointDataFinalResult);}
        }

        public JJG226_2001_IndicatorTestDataItem(TestDataBase testData) : base(testData)
        {
            
        }
    }
}
