using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 供电设备电技术参数项目
    /// </summary>
    [Serializable()]
    public enum ElectricalCalItem_Source
    {
        /// <summary>
        /// 供电22mA
        /// </summary>
        S_22mA = 0,

        /// <summary>
        /// 供电200mV
        /// </summary>
        S_200mV = 1,

        /// <summary>
        /// 供电12V
        /// </summary>
        S_12V = 2
    }
}
