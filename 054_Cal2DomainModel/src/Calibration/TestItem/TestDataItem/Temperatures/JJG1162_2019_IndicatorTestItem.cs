/*
 * Indicator test item that inherits all calculation from TemperatureIndicatorTestDataItemBase and
 * reports MedicalElectronicThermometerSetPointDataFinalResult as its set point data type through
 * SetPointDataReflectionType.
 */
using System;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJG1162_2019_IndicatorTestItem : TemperatureIndicatorTestDataItemBase
    {
        /// <summary>
        /// 反射数据类型
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(MedicalElectronicThermometerSetPointDataFinalResult); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG1162_2019_IndicatorTestItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
