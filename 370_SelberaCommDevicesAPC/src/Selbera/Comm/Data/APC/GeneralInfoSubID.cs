using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// A block of the information of a HART transmitter connected to the APC.
    /// </summary>
    public enum GeneralInfoSubID
    {
        /// <summary>
        /// Tag; unit; range and transfer function.
        /// </summary>
        AboutDevice,
        /// <summary>
        /// The process variable.
        /// </summary>
        AboutVariable,
        /// <summary>
        /// Maker and serial number.
        /// </summary>
        AboutInstrument
    }
}
