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
        Slow = 4000,

        // The value is the integration time in thousandths of a power line cycle (Fast = 0.1,
        // Medium = 1, Slow = 4 cycles); the names below are the ones the TAU and SOLTAFEN drivers
        // use for the same settings.
        /// <summary>
        /// 0.001 power line cycles.
        /// </summary>
        Thousandth = 1,
        /// <summary>
        /// 0.1 power line cycles.
        /// </summary>
        NPLC_0_1 = 100,
        /// <summary>
        /// 0.1 power line cycles.
        /// </summary>
        P100 = 100,
        /// <summary>
        /// 0.1 power line cycles.
        /// </summary>
        _100 = 100,
        /// <summary>
        /// 1 power line cycle.
        /// </summary>
        NPLC_1 = 1000,
        /// <summary>
        /// 1 power line cycle.
        /// </summary>
        P1000 = 1000,
        /// <summary>
        /// 1 power line cycle.
        /// </summary>
        _1000 = 1000,
        /// <summary>
        /// 4 power line cycles.
        /// </summary>
        NPLC_4 = 4000,
        /// <summary>
        /// 4 power line cycles.
        /// </summary>
        P4000 = 4000,
        /// <summary>
        /// 4 power line cycles.
        /// </summary>
        _4000 = 4000,
        /// <summary>
        /// 10 power line cycles.
        /// </summary>
        Ten = 10000
    }
}
