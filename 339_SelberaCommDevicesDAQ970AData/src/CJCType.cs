/*
 * Three CJCType choices, INT, EXT and FIX, each carrying a Description text.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum CJCType
    {
        [Description("INTernal")] INT = 0,
        [Description("EXTernal")] EXT = 1,
        [Description("FIXed")] FIX = 2,
        /// <summary>Same as <see cref="FIX"/>.</summary>
        Fixed = FIX,
    }
}
