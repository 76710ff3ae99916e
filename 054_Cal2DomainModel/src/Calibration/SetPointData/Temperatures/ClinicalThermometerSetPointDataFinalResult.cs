/*
 * Final-result record for clinical thermometer points whose only specialisation is naming
 * ClinicalThermometerRoundTripSetPointData as its round-trip type; every result step, including
 * the tolerance of difference, is inherited from ThermometerSetPointDataFinalResultBase.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.Util;
using Cal2.Device.Interfaces;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class ClinicalThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(ClinicalThermometerRoundTripSetPointData); }
        }

        public ClinicalThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {

        }
    }
}
