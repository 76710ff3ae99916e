/*
 * Switch test item for JBT6302_2016 that leaves all calculation to
 * TemperatureSwitchTestDataItemBase and only names TransformerWindingThermometerSwitchSetPointData
 * as the type of set-point data it works with.
 */
using System;

using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
   [Serializable]
   public class JBT6302_2016_SwitchTestDataItem: TemperatureSwitchTestDataItemBase
    {
        #region==================== Constructor =====================

        public JBT6302_2016_SwitchTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        #endregion================= Constructor =====================

        public override Type SetPointDataReflectionType
        {
            get { return typeof(TransformerWindingThermometerSwitchSetPointData); }
        }
    }
}
