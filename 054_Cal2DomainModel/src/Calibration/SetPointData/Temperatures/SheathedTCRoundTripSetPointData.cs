/*
 * Round-trip set-point data for sheathed thermocouples that adds nothing to
 * TCRoundTripSetPointDataBase except the type it reports. Its constructor takes a list of trip
 * types, and SetPointDataReflectionType names SheathedTCSetPointData, the class in this folder
 * built from a single trip type.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class SheathedTCRoundTripSetPointData : TCRoundTripSetPointDataBase
    {
        public override Type SetPointDataReflectionType => typeof(SheathedTCSetPointData);

        public SheathedTCRoundTripSetPointData(
            GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData,
            List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }
    }
}
