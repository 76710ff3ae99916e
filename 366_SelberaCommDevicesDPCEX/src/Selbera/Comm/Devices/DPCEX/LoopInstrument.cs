using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A loop (electrical signal) instrument.
    /// </summary>
    public class LoopInstrument : Instrument
    {
    }
}
