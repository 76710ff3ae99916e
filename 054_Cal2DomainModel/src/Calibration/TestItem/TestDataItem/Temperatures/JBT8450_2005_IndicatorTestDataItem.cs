/*
 * Indicator test data item that uses TransformerWindingThermometerSetPointDataFinalResult as its
 * set-point data type and inherits all calculation from TemperatureIndicatorTestDataItemBase.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JBT8450_2005_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get { return typeof(TransformerWindingThermometerSetPointDataFinalResult); }
        }

        public JBT8450_2005_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
