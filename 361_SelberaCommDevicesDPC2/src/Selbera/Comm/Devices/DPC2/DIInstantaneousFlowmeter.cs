using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// An instantaneous flowmeter.
    /// </summary>
    public class DIInstantaneousFlowmeter : DIFlowInstrument
    {
    }
}
