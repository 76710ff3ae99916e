using System;

namespace Selbera.Comm.Data.DPG
{
    /// <summary>
    /// 按键值
    /// </summary>
    [Serializable]
    public enum KeyValues : int
    {
        /// <summary>
        /// 未知按键
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 无键
        /// </summary>
        NULL = 0xff,
        /// <summary>
        /// 归零键
        /// </summary>
        Zero = 1,
        /// <summary>
        /// 单位键
        /// </summary>
        Units = 2,
        /// <summary>
        /// 背光键
        /// </summary>
        BackLight = 4,
        /// <summary>
        /// 峰键
        /// </summary>
        Peak = 8,
        /// <summary>
        /// 模拟表盘
        /// </summary>
        AnalogueDial = 16,
        /// <summary>
        /// 电源键
        /// </summary>
        Power = 32
    }
}
