/*
 * Pressure-filled thermometer round-trip record with no calculation of its own;
 * ThermometerRoundTripSetPointDataBase supplies error, verdict and average-based hysteresis, and
 * the constructor forwards its arguments unchanged.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 压力式温度计往返行程测量数据
    /// </summary>
    [Serializable]
    public class PressureFilledThermometerRoundTripSetPointData
        : ThermometerRoundTripSetPointDataBase
    {
        //指示数据单点数据的反射对象类型
        public override Type SetPointDataReflectionType
        {
            // Per-trip records are PressureFilledThermometerSetPointData.
            get { return typeof(PressureFilledThermometerSetPointData); }
        }

        public PressureFilledThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }
    }
}
