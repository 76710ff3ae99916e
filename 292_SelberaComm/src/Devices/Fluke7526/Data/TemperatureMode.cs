using System;

namespace Selbera.Comm.Devices.Fluke7526.Data
{
    /// <summary>
    /// 温度类型
    /// </summary>
    [Serializable]
    public enum TemperatureMode
    {
        /// <summary>
        /// 无类型
        /// </summary>
        None,
        /// <summary>
        /// 热电偶
        /// </summary>
        TC,
        /// <summary>
        /// 热电阻
        /// </summary>
        RTD
    }
}
