/*
 * An environment device that returns temperature and humidity together through out parameters,
 * with a bool result.
 */
using System;
using Selbera.Domain.Thermology;

namespace Cal2.Device.Interfaces.Environment
{
    public interface IHygrothermogroph : IEnvironmentDevice
    {
        bool GetTemperatureHumidityData(out Temperature t, out Humidity h);
    }
}
