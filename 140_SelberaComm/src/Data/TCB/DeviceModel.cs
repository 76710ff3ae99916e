/*
 * Serializable enumeration of device models whose only defined member, valued zero, marks an
 * unknown model.
 */
using System;

namespace Selbera.Comm.Data.TCB
{
    [Serializable]
    public enum DeviceModel
    {
        UnKnown = 0,
    }
}
