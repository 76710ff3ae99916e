using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    /// <summary>
    /// Numeric values start at 100 and are never sent; the Description text is the argument sent.
    /// </summary>
    public enum NPLCType
    {
        [Description("0.01")] Fast = 100,
        [Description("0.1")] Medium = 101,
        [Description("0.5")] Slow = 102,
        /// <summary>Same as <see cref="Fast"/>.</summary>
        R60Hz = Fast,
        /// <summary>Same as <see cref="Medium"/>.</summary>
        R50Hz = Medium,
        /// <summary>Same as <see cref="Slow"/>.</summary>
        R10Hz = Slow,
    }
}
