using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A current to current converter.
    /// </summary>
    public class DIIIConverter : DILoopInstrument
    {
    }
}
