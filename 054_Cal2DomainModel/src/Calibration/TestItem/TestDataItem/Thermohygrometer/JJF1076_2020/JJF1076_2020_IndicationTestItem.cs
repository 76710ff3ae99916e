/*
 * Indication-error test item whose points are created as ThermohygrometerSetPointData. Besides the
 * inherited behaviour, it lets each temperature and humidity point compute its correction value
 * once the entered data has been assigned.
 */
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020
{
    /// <summary>
    /// [JJF1076-2020]示值误差检定项目
    /// </summary>
    [Serializable]
    public class JJF1076_2020_IndicationTestItem : IndicationTestItemBase
    {
        #region 类属性
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(ThermohygrometerSetPointData);
            }
        }

        #endregion

        #region 构造函数
        public JJF1076_2020_IndicationTestItem(TestDataBase testData)
          : base(testData)
        {
        }
        #endregion

        public void CalculateCorrectionValue()
        {
            // AssignmentData runs before the loops. Both point collections must already exist,
            // because they are iterated without a null check.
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
