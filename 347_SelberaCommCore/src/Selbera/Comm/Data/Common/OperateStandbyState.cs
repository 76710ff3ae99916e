using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether a calibrator output is on (operate) or off (standby); the values are the numbers
    /// the instrument's OPER? query answers.
    /// </summary>
    [Serializable]
    public enum OperateStandbyState
    {
        /// <summary>Output off; the instrument reports it as 0.</summary>
        Standby = 0,
        /// <summary>Output on; the instrument reports it as 1.</summary>
        Operate = 1,
        /// <summary>Not known.</summary>
        Empty,
        /// <summary>Same as <see cref="Standby"/>.</summary>
        logic_false = Standby,
    }
}
