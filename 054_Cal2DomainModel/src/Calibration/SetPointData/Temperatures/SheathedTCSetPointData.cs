/*
 * Single-trip set-point data for sheathed thermocouples that passes its calibration point, test
 * data and one trip type straight to TCSetPointDataBase. It is the type
 * SheathedTCRoundTripSetPointData reports through SetPointDataReflectionType.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class SheathedTCSetPointData : TCSetPointDataBase
    {
        public SheathedTCSetPointData(
            GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData,
            SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
        }
    }
}
