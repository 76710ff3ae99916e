using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A flow instrument.
    /// </summary>
    public class DIFlowInstrument : DIInstrument
    {
    }
}
