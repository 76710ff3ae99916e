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
using Cal2.MetrologyBase.Temperatures.Conversions;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.DataCollection;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Util;
using Cal2.DomainModel.Stages;
using Cal2.DomainModel.Server;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// A single trip for a filled-system thermometer, with readings snapped to the device
    /// resolution.
    /// </summary>
    [Serializable]
    public class PressureFilledThermometerSetPointData : ThermometerSetPointDataBase
    {
        public PressureFilledThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point,
            TestData.TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {

        }

        /// <summary>
        /// Text that will not parse becomes NaN rather than being skipped, so the count of readings
        /// stays the same.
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

        public override bool Calculate()
        {
            // Reference temperatures are still worked out for invalid data, so they can be shown
            // even though the point fails.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }
            TemperatureUUTInfo uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature nominalTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(nominalTemperature);
            // The tolerance is stored before the reference calculation, so it remains set even
            // when that calculation fails.
            ToleranceValue.SetToleranceValue(tolerance, TestData.UUTDecimalDigits);
            CalculateAverage();
            if (!CalculateRefData())
                return false;
            // Error is reading minus real temperature, and the correction is its negative. For
            // example, 100.4 read against 100.1 gives +0.3 and a correction of -0.3.
            Delta_t = UUTAverage - RealTemperature;
            Corrected_t = -Delta_t;
            Temperature deltaT = new Temperature(Delta_t, TemperatureUnit.Parse(CalibrationPoint.Unit));
            // The error is checked as a span in the point's unit, so no unit offset is applied.
            Passed = tolerance.Contains_Span(deltaT);
            return true;
        }

        /// <summary>
        /// The base average is replaced by one snapped to the device resolution; it stays unchanged
        /// when there are no readings.
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();
            if (UUTData != null && UUTData.Count > 0)
            {
                UUTAverage = DecimalDigitsRound.RoundDoubleDataByResolution(UUTData.Average(t => t.Value), (this.TestData.UUTInfo as TemperatureUUTInfo).Resolution, 0.1);
            }
        }
    }
}
