using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The kind of instrument a pressure calibrator task tests (the codes of <see cref="Selbera.Comm.Data.APC.TaksType"/>).
    /// </summary>
    public enum PressureGaugeType
    {
        /// <summary>
        /// A dial pressure gauge.
        /// </summary>
        Dial = 1,
        /// <summary>
        /// A digital pressure gauge.
        /// </summary>
        Digital = 2,
        /// <summary>
        /// A pressure transmitter.
        /// </summary>
        Transmitter = 3,
        /// <summary>
        /// A pressure switch.
        /// </summary>
        Switch = 4,
        /// <summary>
        /// An I/P converter.
        /// </summary>
        IPConverter = 5,
        /// <summary>
        /// Same as <see cref="Transmitter"/>.
        /// </summary>
        PressureTransmitter = Transmitter,
        /// <summary>
        /// Same as <see cref="Switch"/>.
        /// </summary>
        PressureSwitch = Switch
    }
}
