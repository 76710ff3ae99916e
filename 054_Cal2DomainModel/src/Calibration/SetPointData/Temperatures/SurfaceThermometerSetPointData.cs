using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.MCCCollection;
using Cal2.DomainModel.Calibration.CalibrationData.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.DataCollection;
using Cal2.Device.Interfaces;
using Cal2.IocConfig;
using System.Xml.Serialization;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// A single trip for a surface thermometer; the base rounding of readings and averages is used
    /// unchanged.
    /// </summary>
    [Serializable]
    public class SurfaceThermometerSetPointData : ThermometerSetPointDataBase
    {
        public SurfaceThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point,
        TestData.TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {

        }

        public override bool Calculate()
        {
            // Reference temperatures are still computed before the invalid point is failed.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }
            TemperatureUUTInfo uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature nominalTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(nominalTemperature);
            // The tolerance is stored before the reference step, so it stays set if that step
            // fails.
            ToleranceValue.SetToleranceValue(tolerance, TestData.UUTDecimalDigits);
            CalculateAverage();
            if (!CalculateRefData())
                return false;
            // Error is reading minus real temperature, with the correction as its negative, and it
            // is checked as a span in the point's unit.
            Delta_t = UUTAverage - RealTemperature;
            Corrected_t = -Delta_t;
            Temperature deltaT = new Temperature(Delta_t, TemperatureUnit.Parse(CalibrationPoint.Unit));
            Passed = tolerance.Contains_Span(deltaT);
            return true;
        }
    }
}
