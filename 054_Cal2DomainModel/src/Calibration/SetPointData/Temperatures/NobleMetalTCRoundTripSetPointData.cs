/*
 * Thermocouple round-trip record whose whole calculation is inherited from
 * TCRoundTripSetPointDataBase; the class only names its per-trip data type and forwards
 * constructor arguments.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 贵金属热电偶往返行程测量数据
    /// </summary>
    [Serializable]
    public class NobleMetalTCRoundTripSetPointData
        : TCRoundTripSetPointDataBase
    {
        //指示数据单点数据的反射对象类型
        public override Type SetPointDataReflectionType
        {
            // Each trip's data is typed as NobleMetalTCSetPointData.
            get { return typeof(NobleMetalTCSetPointData); }
        }

        public NobleMetalTCRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }
    }
}
