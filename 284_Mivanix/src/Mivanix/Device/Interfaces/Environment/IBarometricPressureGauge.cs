/*
 * An environment device that reads barometric pressure into an out parameter and returns a bool.
 */
using System;
using Selbera.Domain.Mechanics;

namespace Cal2.Device.Interfaces.Environment
{
    public interface IBarometricPressureGauge : IEnvironmentDevice
    {
        bool GetBarometricPressure(out Selbera.Domain.Mechanics.Pressure bp);
    }
}
