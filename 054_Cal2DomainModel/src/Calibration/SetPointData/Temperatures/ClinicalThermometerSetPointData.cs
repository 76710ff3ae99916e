using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.MCCCollection;
using Cal2.DomainModel.Calibration.CalibrationData.Temperatures;
using Cal2.Util;
using Cal2.DomainModel.Calibration.DataCollection;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using System.Xml.Serialization;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// A single trip for a clinical thermometer, with readings snapped to the device resolution.
    /// </summary>
    [Serializable]
    public class ClinicalThermometerSetPointData : ThermometerSetPointDataBase
    {
        public ClinicalThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point,
        TestData.TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {

        }

        /// <summary>
        /// Text that will not parse becomes NaN, so that reading stays in the list instead of being
        /// dropped.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            double value = double.NaN;
            if (UUTData != null)
            {
                foreach (SetPointDataValue spValue in UUTData)
                {

                    if (Double.TryParse(spValue.BindingString, out value))
                        spValue.Value = DecimalDigitsRound.RoundDoubleDataByResolution(value, (TestData.UUTInfo as TemperatureUUTInfo).Resolution, 0.1);
                    else
                        spValue.Value = double.NaN;
                }
            }
        }

        /// <summary>
        /// The base average is replaced by one snapped to the resolution, using 0.1 as the last
        /// argument; it stays unchanged when there are no readings.
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();
            if (UUTData != null && UUTData.Count > 0)
            {
                UUTAverage = DecimalDigitsRound.RoundDoubleDataByResolution(UUTData.Average(t => t.Value), (this.TestData.UUTInfo as TemperatureUUTInfo).Resolution, 0.1);
            }
        }

        public override bool Calculate()
        {
            // Reference temperatures are still computed for display before the invalid point is
            // failed.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }
            TemperatureUUTInfo uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature nominalTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(nominalTemperature);
            ToleranceValue.SetToleranceValue(tolerance, TestData.UUTDecimalDigits);
            CalculateAverage();
            if (!CalculateRefData())
                return false;
            // Error is reading minus real temperature, with the correction as its negative. For
            // example, 37.1 read against 37.0 gives +0.1 and a correction of -0.1.
            Delta_t = UUTAverage - RealTemperature;
            Corrected_t = -Delta_t;
            Temperature deltaT = new Temperature(Delta_t, TemperatureUnit.Parse(CalibrationPoint.Unit));
            Passed = tolerance.Contains_Span(deltaT);
            return true;
        }
    }
}
