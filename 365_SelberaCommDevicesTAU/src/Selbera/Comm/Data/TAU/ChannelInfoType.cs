using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The information of a channel the smart connection matches on.
    /// </summary>
    public enum ChannelInfoType
    {
        /// <summary>
        /// Name.
        /// </summary>
        Name
    }
}
