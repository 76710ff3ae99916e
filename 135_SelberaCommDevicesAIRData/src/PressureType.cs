namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// Values run from 0 in declaration order; reordering changes any stored or transmitted number.
    /// </summary>
    public enum PressureType
    {
        /// <summary>
        /// 表压
        /// </summary>
        Gauge, 
        /// <summary>
        /// 绝压
        /// </summary>
        Absolute, 
        /// <summary>
        /// 差压
        /// </summary>
        Differential
    }

   
}
