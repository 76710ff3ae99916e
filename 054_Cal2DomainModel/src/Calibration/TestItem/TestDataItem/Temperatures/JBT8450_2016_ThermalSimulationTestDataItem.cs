/*
 * Winding temperature-rise simulation test item. Beyond its base class, it only reports its set
 * point type and provides a DataMapping that walks the set point tree. The mapping visits each
 * simulation set point, then each of that point's current points, then each current point's
 * nine-minute and forty-five-minute sub points. The same test data object is passed to every
 * level.
 */
using System;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 电子式绕组温度指示器检定装置校准规范(JJF(鲁) 47-2016)
    /// 绕组温升试验数据
    /// </summary>
    [Serializable]
    public class JBT8450_2016_ThermalSimulationTestDataItem : TemperatureThermalSimulationTestDataItemBase
    {
        #region Properties

        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(Calibration.SetPointData.Temperatures.TransformerWindingThermometerThermalSimulationSetPointData);
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// 构造一个新的试验数据子项
        /// </summary>
        /// <param name="testData">所属的试验数据对象</param>
        public JBT8450_2016_ThermalSimulationTestDataItem(TestDataBase testData)
            : base(testData) { }
        #endregion

        /// <summary>
        /// 重写自Exceed依赖属性，到C#属性的数据交互
        /// </summary>
        public override void DataMapping(TestDataBase testData)
        {
            // A null argument keeps the current TestData, so the walk below still maps against the
            // existing owner.
            if (null != testData)
            {
                this.TestData = testData;
            }

            //遍历所有的测量点数据
            foreach (TemperatureThermalSimulationSetPointDataBase item in this.SetPointDatas)
            {
                // Entries of other simulation set point types are skipped and not mapped.
                if (!(item is TransformerWindingThermometerThermalSimulationSetPointData))
                    continue;
                var realItem = item as TransformerWindingThermometerThermalSimulationSetPointData;
                realItem.DataMapping(TestData);
                //遍历所有的温升检定电流点数据
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase sp in realItem.CurrentSetPointData)
                {
                    // Each current point is mapped before its two timed sub points.
                    sp.DataMapping(TestData);
                    sp.SubSetPointData9Mins.DataMapping(TestData);
                    sp.SubSetPointData45Mins.DataMapping(TestData);
                }
            }
        }
    }
}
