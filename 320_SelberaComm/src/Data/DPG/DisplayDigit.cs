using System;

namespace Selbera.Comm.Data.DPG
{
    /// <summary>
    /// 显示位数
    /// </summary>
    [Serializable]
    public enum DisplayDigit:int
    {
        /// <summary>
        /// 四位的显示
        /// </summary>
        FourDigit = 0,
        /// <summary>
        /// 五位的显示
        /// </summary>
        FiveDigit = 1,
    }
}
