using System;

namespace Selbera.Comm.Devices.Fluke7526.Data
{
    /// <summary>
    /// 热电偶类型
    /// </summary>
    [Serializable]
    public enum TC_Types
    {
        /// <summary>
        /// 热电偶类型
        /// </summary>
        None,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        B,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        C,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        E,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        J,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        K,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        L,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        N,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        R,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        S,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        T,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        U,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        XK,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        BP,
        /// <summary>
        /// 热电偶类型
        /// </summary>
        Z,
    }
}
