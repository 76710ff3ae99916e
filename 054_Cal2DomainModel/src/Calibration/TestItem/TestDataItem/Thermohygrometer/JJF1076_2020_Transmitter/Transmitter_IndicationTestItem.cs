/*
 * Indication-error test item for a temperature-humidity transmitter, with points created as
 * TemperatureHumidityTransmitterSetPointData. It adds a step that assigns the entered data and
 * then has every point compute its correction value.
 */
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using System;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020_Transmitter
{
    /// <summary>
    /// [JJF1076-2020]温湿度变送器示值误差检定项目
    /// </summary>
    [Serializable]
    public class Transmitter_IndicationTestItem : IndicationTestItemBase
    {
        #region 类属性
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(TemperatureHumidityTransmitterSetPointData);
            }
        }

        #endregion

        #region 构造函数
        public Transmitter_IndicationTestItem(TestDataBase testData)
          : base(testData)
        {
        }
        #endregion

        public void CalculateCorrectionValue()
        {
            // AssignmentData must run first. Both collections are iterated without a null check,
            // so the profile must have been loaded.
            AssignmentData();

            foreach (var point in TemperatureSetPointDatas)
            {
                point.IndicationPoint.CalculateCorrectionValue();
            }

            foreach (var point in HumiditySetPointDatas)
            {
                point.IndicationPoint.CalculateCorrectionValue();
            }
        }
    }
}
