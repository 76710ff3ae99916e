/*
 * Thermal simulation test item for JBT8450_2005 whose only logic of its own is relinking its
 * set-point data to the test data. DataMapping walks each thermal simulation set point, its
 * current readings, and their 9-minute and 45-minute sub-readings, handing each of them the same
 * TestData.
 */
using System;

using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
   [Serializable]
   public class JBT8450_2005_ThermalSimulationTestDataItem: TemperatureThermalSimulationTestDataItemBase
    {
        #region==================== Constructor =====================

        public JBT8450_2005_ThermalSimulationTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        #endregion================= Constructor =====================

        public override Type SetPointDataReflectionType
        {
            get { return typeof(TransformerWindingThermometerThermalSimulationSetPointData); }
        }

        /// <summary>
        /// A null argument keeps the current TestData and maps again with it. TestData is replaced
        /// before the loop, so every child receives the new instance. Set points of other types are
        /// skipped rather than causing a failure.
        /// </summary>
        public override void DataMapping(TestData.TestDataBase testData)
        {
            if (testData != null)
                TestData = testData;
            foreach (var setPointData in SetPointDatas)
            {
                var thermalSimulationSetPointData = setPointData as TransformerWindingThermometerThermalSimulationSetPointData;
                if (thermalSimulationSetPointData == null)
                    continue;
                thermalSimulationSetPointData.DataMapping(TestData);
                foreach (var item in thermalSimulationSetPointData.CurrentSetPointData)
                {
                    item.DataMapping(TestData);
                    item.SubSetPointData9Mins.DataMapping(TestData);
                    item.SubSetPointData45Mins.DataMapping(TestData);
                }
            }

        }
        
    }
}
