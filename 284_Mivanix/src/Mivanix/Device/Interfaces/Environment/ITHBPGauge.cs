/*
 * Combines IHygrothermogroph and IBarometricPressureGauge and adds one call that returns
 * temperature, humidity and pressure at once through out parameters.
 */
using System;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;

namespace Cal2.Device.Interfaces.Environment
{
    public interface ITHBPGauge : IHygrothermogroph, IBarometricPressureGauge
    {
        bool GetTHBPData(out Temperature t, out Humidity h, out Selbera.Domain.Mechanics.Pressure bp);
    }
}
