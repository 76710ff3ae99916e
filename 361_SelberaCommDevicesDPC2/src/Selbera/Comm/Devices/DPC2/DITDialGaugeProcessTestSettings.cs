using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Process test settings of a dial gauge.
    /// </summary>
    public class DITDialGaugeProcessTestSettings : DITProcessTestSettings
    {
    }
}
