/*
 * Final-result aggregate for temperature indication controller calibration points. It only
 * supplies the reflection type and passes the point and test data to the base constructor.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TemperatureIndicationControllerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        #region --Methods--
        public override Type SetPointDataFinalResultReflectionType
        {
            // Reports the round-trip set-point data type, not this class, as the type the final
            // result works with.
            get { return typeof(TemperatureIndicationControllerRoundTripSetPointData); }
        }

        public TemperatureIndicationControllerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
        }
        #endregion
    }
}
