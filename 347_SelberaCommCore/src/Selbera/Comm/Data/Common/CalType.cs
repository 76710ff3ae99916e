using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether an electrical calibration step is of a measuring or a sourcing function; its name
    /// is sent in the calibration commands.
    /// </summary>
    [Serializable]
    public enum CalType
    {
        Measure,
        Source,
    }
}
