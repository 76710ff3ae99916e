/*
 * Describes a thermometer read through the switch path, with auto-range switch gear fixed for both
 * the measuring item and the present gear, and an estimated reading always required. The one
 * computed difference is the tolerance: a regular-level accuracy gives a symmetric band taken from
 * the full measure-range span, and any other accuracy type falls back to the inherited rule.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Temperatures;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class PressureFilledThermometerInfo : ThermometerInfo
    {
        public override List<MeasuringGearBase> MeasuringItem
        {
            get { return new List<MeasuringGearBase>() { SwitchMeasuringGear.AutoRange }; }
        }
        public override MeasuringGearBase PresentMeasuringGear
        {
            get { return SwitchMeasuringGear.AutoRange; }
        }
        public override bool IsNeedEstimateReading
        {
            get
            {
                return true;
            }
        }

        public PressureFilledThermometerInfo()
        {
        }

        public PressureFilledThermometerInfo(UUT uut)
            : base(uut)
        {
        }

        public override TemperatureRange GetTolerance(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            TemperatureRange uutTolerance;
            if (Accuracy.Type == TemperatureAccuracyType.RegularLevel)
            {
                // The accuracy value is a percent of span, and the result does not depend on t: a
                // range of 0 to 400 at level 1.5 gives 400 × 1.5 × 0.01 = 6, so the band is −6 to
                // +6 in the range's unit. Abs keeps the band positive for an inverted range.
                var tolerance = Math.Abs(MeasureRange.GetSpan()) * Accuracy.Value * 0.01;
                uutTolerance = new TemperatureRange(-tolerance, tolerance, MeasureRange.Unit);
            }
            else
            {
                uutTolerance = base.GetTolerance(t);
            }
            return uutTolerance;
        }
    }
}
