using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// How a HART transmitter is supplied.
    /// </summary>
    public enum PowerSupplyMode
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Disable.
        /// </summary>
        Disable,
        /// <summary>
        /// External.
        /// </summary>
        External,
        /// <summary>
        /// Instrument supply.
        /// </summary>
        InstrumentSupply,
        /// <summary>
        /// No supply for transmitter.
        /// </summary>
        NoSupplyForTransmitter,
        /// <summary>
        /// Power4 20m a.
        /// </summary>
        Power4_20mA,
        /// <summary>
        /// Liquid crystal mode.
        /// </summary>
        LiquidCrystalMode,
        /// <summary>
        /// Remote mode.
        /// </summary>
        RemoteMode
    }
}
