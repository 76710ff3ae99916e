using System;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Correction of a blackbody source's temperature for the emissivities of the source and of the
    /// infrared thermometer's probe, with the reflected ambient radiation (total radiation law).
    /// </summary>
    public static class BlackbodyTemperatureConverterV2
    {
        /// <summary>
        /// The temperature a probe set to <paramref name="probeEmissivity"/> reads from a blackbody of
        /// <paramref name="blackbodyEmissivity"/> at <paramref name="setPoint"/> in surroundings at
        /// <paramref name="ambient"/>, less the set point, in the set point's unit.
        /// </summary>
        public static double GetBlackbodyCorrectionValue(double blackbodyEmissivity, double probeEmissivity, Temperature setPoint, Temperature ambient)
        {
            double source = setPoint.ToUnit(TemperatureUnit.K).Value;
            double surroundings = ambient.ToUnit(TemperatureUnit.K).Value;
            // Radiance seen: blackbodyEmissivity·Ts⁴ + (1 − blackbodyEmissivity)·Ta⁴; the probe takes
            // (1 − probeEmissivity)·Ta⁴ as reflected and the rest as emitted at probeEmissivity.
            double emitted = blackbodyEmissivity * Math.Pow(source, 4) + (probeEmissivity - blackbodyEmissivity) * Math.Pow(surroundings, 4);
            double indicated = Math.Pow(emitted / probeEmissivity, 0.25);
            return new Temperature(indicated, TemperatureUnit.K).ToUnit(setPoint.Unit).Value - setPoint.Value;
        }
    }
}
