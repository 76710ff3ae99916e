using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A signal isolator.
    /// </summary>
    public class DISignalIsolator : DILoopInstrument
    {
    }
}
