/*
 * Final-result record for glass-liquid thermometer set points. It reports
 * GlassLiquidThermometerRoundTripSetPointData as its reflection type and leaves all storage and
 * calculation to ThermometerSetPointDataFinalResultBase.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class GlassLiquidThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(GlassLiquidThermometerRoundTripSetPointData); }
        }

        public GlassLiquidThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        { }
    }
}
