/*
 * Exposes a Type naming the interface used to display range info.
 */
using System;

namespace Cal2.Device.Interfaces
{
    public interface IMeasuringCapability
    {
        Type DisplayRangeInfoInterface { get; }
    }
}
