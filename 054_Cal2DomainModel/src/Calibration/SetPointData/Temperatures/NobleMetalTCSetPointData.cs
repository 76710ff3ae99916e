/*
 * Set-point data for a noble-metal thermocouple calibration point, with no members beyond the
 * TCSetPointDataBase it extends. Only the type tells it apart from the cheap-metal variant.
 */
using System;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using Cal2.MetrologyBase.Accuracy;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// T電偶校正點設定值資料（貴金屬）。
    /// </summary>
    [Serializable]
    public class NobleMetalTCSetPointData : TCSetPointDataBase
    {
        /// <summary>
        /// Hands point, test data and trip type unchanged to the base constructor; the class holds
        /// no extra fields.
        /// </summary>
        public NobleMetalTCSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
        }
    }
}
