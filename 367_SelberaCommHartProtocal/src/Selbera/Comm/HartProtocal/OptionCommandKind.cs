using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// An optional HART command.
    /// </summary>
    public enum OptionCommandKind
    {

    }
}
