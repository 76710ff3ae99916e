using System;

namespace Selbera.Comm.Devices.Fluke7526.Data
{
    /// <summary>
    /// 冷端补偿设置
    /// </summary>
    [Serializable]
    public enum ColdJunctionCompensation
    {
        /// <summary>
        /// Internal or base unit.
        /// </summary>
        INT,
        /// <summary>
        /// External Probe.
        /// </summary>
        EXT
    }
}
