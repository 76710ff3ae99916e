using ProtoBuf;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// NPLC周期
    /// </summary>
    public enum NPLCType : ushort
    {
        /// <summary>
        /// 最快
        /// </summary>
        Fast = 100,
        /// <summary>
        /// 正常
        /// </summary>
        Medium = 1000,
        /// <summary>
        /// 最慢
        /// </summary>
        Slow = 4000
    }
}
