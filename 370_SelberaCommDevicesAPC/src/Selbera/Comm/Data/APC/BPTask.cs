using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// The task record of the BP model as <see cref="TelegramBPTask"/> carries it. Its fields are not in
    /// the code base, so it has none.
    /// </summary>
    public struct BPTask
    {
    }
}
