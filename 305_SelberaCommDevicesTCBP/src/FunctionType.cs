/*
 * Serializable choice of WLAN, BLE, or ALL, with ALL as the zero default.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    using System;

    [Serializable]
    public enum FunctionType
    {
        ALL = 0,
        WLAN = 1,
        BLE = 2,
    }
}
