/*
 * Final-result record for cheap-metal thermocouple set points. It reports
 * CheapMetalTCRoundTripSetPointData as its reflection type and passes the point and the test data
 * unchanged to TCSetPointDataFinalResultBase.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase.Temperatures;
using System;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class CheapMetalTCSetPointDataFinalResult : TCSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(CheapMetalTCRoundTripSetPointData); }
        }

        public CheapMetalTCSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        { }
    }
}
