using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A self check of the APC2.
    /// </summary>
    public enum CheckType
    {

    }
}
