using System;

namespace Selbera.Comm.Common.Data.DataEnumeration
{
    /// <summary>
    /// The baud rates a pressure module can be switched to (4800 for normal display, 38400 for fast reading).
    /// </summary>
    public enum BaudRateEnum
    {
        /// <summary>4800 baud.</summary>
        Baudrate_4800,

        /// <summary>38400 baud.</summary>
        Baudrate_38400
    }
}
