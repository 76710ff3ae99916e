using System;

namespace Selbera.Comm.Devices.Fluke7526
{
    /// <summary>
    /// 测量输入量程
    /// </summary>
    [Serializable]
    public enum MeasurementType
    {
        /// <summary>
        /// 10V档
        /// </summary>
        DC10V,
        /// <summary>
        /// 100V档
        /// </summary>
        DC100V,
        /// <summary>
        /// mA档
        /// </summary>
        DCI,
        /// <summary>
        /// 压力档
        /// </summary>
        PRESSURE
    }
}
