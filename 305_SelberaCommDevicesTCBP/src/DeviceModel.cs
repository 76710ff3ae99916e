/*
 * Serializable device model list whose only member, UnKnown, takes the value zero.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    using System;

    [Serializable]
    public enum DeviceModel
    {
        UnKnown,
    }
}
