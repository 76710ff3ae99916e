using System;

namespace Selbera.Comm.Data.Fluke7526
{
    /// <summary>
    /// 热电阻类型
    /// </summary>
    [Serializable]
    public enum RTD_Types
    {
        /// <summary>
        /// 热电阻类型
        /// </summary>
        None,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        PT385_100,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        PT385_200,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        PT385_500,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        PT385_1000,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        PT392_100,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        PTJIS_100,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        CU10,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        NI120,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        YSI_400,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        OHMS_LOW,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        OHMS_HIGH,
        /// <summary>
        /// 热电阻类型
        /// </summary>
        SPRT
    }
}
