/*
 * Final-result set-point data for the TTC type that forwards its point and test data to
 * TCSetPointDataFinalResultBase. SetPointDataFinalResultReflectionType names
 * TTCRoundTripSetPointData, which names TTCSetPointData, so the types form a final result, round
 * trip and single trip chain.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TTCSetPointDataFinalResult : TCSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType => typeof(TTCRoundTripSetPointData);

        public TTCSetPointDataFinalResult(
            GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData)
            : base(point, testData)
        {
        }
    }
}
