/*
 * Tells the measuring-capability layer to describe this device's display range through the
 * ITemperatureField interface.
 */
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using System;

namespace Cal2.Device.T01
{
    /// <summary>
    /// T01设备的父类
    /// </summary>
    public partial class T01Base
    {

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureField); }
        }
    }
}
