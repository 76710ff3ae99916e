/*
 * Single-trip set-point data for the TTC type that passes its point, test data and one trip type
 * to TCSetPointDataBase. It is the type TTCRoundTripSetPointData reports through
 * SetPointDataReflectionType.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TTCSetPointData : TCSetPointDataBase
    {
        public TTCSetPointData(
            GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData,
            SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
        }
    }
}
