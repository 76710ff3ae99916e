/*
 * Temperature indication-controller round-trip record that adds no calculation;
 * ThermometerRoundTripSetPointDataBase computes error, verdict and hysteresis, and the constructor
 * forwards the point, test data and trip list unchanged.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 温度指示控制仪往返行程测量数据
    /// </summary>
    [Serializable]
    public class TemperatureIndicationControllerRoundTripSetPointData
        : ThermometerRoundTripSetPointDataBase
    {
        //温度指示数据单点数据的反射对象类型
        public override Type SetPointDataReflectionType
        {
            // Per-trip records are TemperatureIndicationControllerSetPointData.
            get { return typeof(TemperatureIndicationControllerSetPointData); }
        }

        public TemperatureIndicationControllerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }
    }
}
