using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A temperature transmitter with its sensor.
    /// </summary>
    public class DITemperatureTransmitterWithSensor : DITemperatureTransmitter
    {
    }
}
