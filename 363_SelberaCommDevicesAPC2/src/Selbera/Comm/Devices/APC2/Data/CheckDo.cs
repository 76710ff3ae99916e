using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// What a self check does.
    /// </summary>
    public enum CheckDo
    {

    }
}
