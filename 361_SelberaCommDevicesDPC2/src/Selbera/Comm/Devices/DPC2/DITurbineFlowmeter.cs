using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A turbine or vortex flowmeter.
    /// </summary>
    public class DITurbineFlowmeter : DIFlowInstrument
    {
    }
}
