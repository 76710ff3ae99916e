using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A channel of the measuring board; the value is the channel number sent.
    /// </summary>
    public enum ChannelEnum
    {
        /// <summary>
        /// Channel1.
        /// </summary>
        Channel1 = 1,
        /// <summary>
        /// Channel2.
        /// </summary>
        Channel2 = 2,
        /// <summary>
        /// Channel3.
        /// </summary>
        Channel3 = 3,
        /// <summary>
        /// Channel4.
        /// </summary>
        Channel4 = 4,
        /// <summary>
        /// Ch1.
        /// </summary>
        CH1 = 1,
        /// <summary>
        /// Ch2.
        /// </summary>
        CH2 = 2,
        /// <summary>
        /// Ch3.
        /// </summary>
        CH3 = 3,
        /// <summary>
        /// Ch4.
        /// </summary>
        CH4 = 4,
        /// <summary>
        /// Channel 1.
        /// </summary>
        Channel_1 = 1,
        /// <summary>
        /// Channel 2.
        /// </summary>
        Channel_2 = 2
    }
}
