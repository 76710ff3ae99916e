using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A loop (electrical signal) instrument.
    /// </summary>
    public class LoopInstrument : Instrument
    {
    }
}
