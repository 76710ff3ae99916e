using System;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// The Modbus variant a device speaks.
    /// </summary>
    [Serializable]
    public enum ModBusType
    {
        /// <summary>Modbus RTU as the Modbus specification defines it.</summary>
        StandardModBus,
        /// <summary>Modbus RTU.</summary>
        ModbusRtu,
    }
}
