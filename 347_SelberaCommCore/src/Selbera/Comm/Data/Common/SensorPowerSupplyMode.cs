using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How a gauge's sensor is supplied. The drivers tell it from the sensor input: below 6 V the
    /// low (5 V, external) supply, from 6 V the high (10 V, battery) one; each driver names the
    /// pair in its own words.
    /// </summary>
    [Serializable]
    public enum SensorPowerSupplyMode
    {
        LowPower,
        HighPower,
        External,
        Battery,
        VOLTAGE_5V,
        VOLTAGE_10V,
    }
}
