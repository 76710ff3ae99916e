using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 测量设备电技术参数项目
    /// </summary>
    [Serializable()]
    public enum ElectricalCalItem_Measure
    {
        /// <summary>
        /// 测量-30mA
        /// </summary>
        M_30mA = 0,

        /// <summary>
        /// 测量-200mV
        /// </summary>
        M_200mV = 1,

        /// <summary>
        /// 测量-30V
        /// </summary>
        M_30V = 2,

        /// <summary>
        /// 测量-Ohm
        /// </summary>
        M_Ohm = 3
    }
}
