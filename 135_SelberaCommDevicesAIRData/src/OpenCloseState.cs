/*
 * Open or closed state with Description text; UnKnown is -1, so Close and Open keep the values
 * zero and one.
 */
using System;
using System.ComponentModel;
namespace Selbera.Comm.Devices.AIR.Data
{
    [Serializable]
    public enum OpenCloseState
    {
        [Description("未知")]
        UnKnown = -1,
        /// <summary>
        ///  关闭
        /// </summary>
        [Description("关闭")]
        Close = 0,
        /// <summary>
        /// 开启
        /// </summary>
        [Description("开启")]
        Open = 1
    }
}
