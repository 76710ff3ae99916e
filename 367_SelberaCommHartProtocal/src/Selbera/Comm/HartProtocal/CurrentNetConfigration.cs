using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// An item of the network configuration.
    /// </summary>
    public enum CurrentNetConfigration
    {
        /// <summary>
        /// Is enable.
        /// </summary>
        IsEnable,
        /// <summary>
        /// Ip.
        /// </summary>
        IP,
        /// <summary>
        /// Mac.
        /// </summary>
        MAC,
        /// <summary>
        /// Version.
        /// </summary>
        Version,
        /// <summary>
        /// Choose romote wifi.
        /// </summary>
        ChooseRomoteWifi
    }
}
