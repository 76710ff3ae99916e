using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether a calibrator output is on (operate) or off (standby).
    /// </summary>
    [Serializable]
    public enum OperateStandbyState
    {
        Operate,
        Standby,
    }
}
