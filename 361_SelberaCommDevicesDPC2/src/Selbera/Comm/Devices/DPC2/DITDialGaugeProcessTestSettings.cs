using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Process test settings of a dial gauge.
    /// </summary>
    public class DITDialGaugeProcessTestSettings : DITProcessTestSettings
    {
    }
}
