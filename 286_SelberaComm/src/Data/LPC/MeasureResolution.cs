using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 测量分辨率级别
    /// </summary>
    [Serializable()]
    public enum MeasureResolution
    {
        /// <summary>
        /// Low分辨率级别，4位小数没目数
        /// </summary>
        Low = 4,

        /// <summary>
        /// Standard分辨率级别，5位小数4目数
        /// </summary>
        Standard=5,
        
        /// <summary>
        /// High分辨率级别，6位小数5目数
        /// </summary>
        High=6
    }
}
