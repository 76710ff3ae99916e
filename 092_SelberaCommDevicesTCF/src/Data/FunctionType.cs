/*
 * Defines function kinds numbered 0 to 4 explicitly rather than by declaration order, so ALL at 0
 * is the default.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public enum FunctionType
    {
        ALL = 0,
        AnnealStove = 4,
        BLE = 2,
        ShortStove = 3,
        WLAN = 1
    }
}
