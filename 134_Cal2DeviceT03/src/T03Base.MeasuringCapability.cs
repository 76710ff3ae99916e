/*
 * Names ITemperatureField as the interface whose range information is used for display.
 */
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using System;

namespace Cal2.Device.T03
{
    public partial class T03Base:IMeasuringCapability
    {
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(ITemperatureField);
            }
        }
    }
}
