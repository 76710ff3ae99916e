using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions
{
    /// <summary>
    /// The transfer function of a switch.
    /// </summary>
    public class DISwitchXferFunction : DIXferFunction
    {
    }
}
