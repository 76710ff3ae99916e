/*
 * Bimetal thermometer round-trip record that adds no calculation of its own: error, verdict and
 * hysteresis all come from ThermometerRoundTripSetPointDataBase, and the constructor passes its
 * arguments straight through.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 双金属温度计往返行程测量数据
    /// </summary>
    [Serializable]
    public class BimetalThermometerRoundTripSetPointData
        : ThermometerRoundTripSetPointDataBase
    {
        //指示数据单点数据的反射对象类型
        public override Type SetPointDataReflectionType
        {
            // Each trip's data is typed as BimetalThermometerSetPointData.
            get { return typeof(BimetalThermometerSetPointData); }
        }

        public BimetalThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }
    }
}
