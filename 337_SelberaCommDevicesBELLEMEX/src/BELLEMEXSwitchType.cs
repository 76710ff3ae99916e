using System;

namespace Selbera.Comm.Devices.BELLEMEX
{
    /// <summary>
    /// The mode of a switch channel of the board; the number is the channel's bit in the mode
    /// commands.
    /// </summary>
    [Serializable]
    public enum BELLEMEXSwitchType
    {
        /// <summary>A single contact.</summary>
        ONLYSWITCH = 0,
        /// <summary>Two contacts.</summary>
        SWITCHMEAS = 1,
        /// <summary>Same as <see cref="ONLYSWITCH"/>.</summary>
        Single = ONLYSWITCH,
        /// <summary>Same as <see cref="SWITCHMEAS"/>.</summary>
        Dual = SWITCHMEAS,
    }
}
