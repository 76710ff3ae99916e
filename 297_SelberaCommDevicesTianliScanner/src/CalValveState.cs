using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;

using Selbera.Domain.Mechanics;



namespace Selbera.Comm.Devices.TianliScanner
{
    /// <summary>
    /// 推标阀状态
    /// </summary>
    public enum CalValveState
    {
        /// <summary>
        /// 运行状态
        /// </summary>
        Run = 1,
        /// <summary>
        /// 校准状态
        /// </summary>
        Cal = 2,
        /// <summary>
        /// 吹扫状态
        /// </summary>
        Purge = 3,
    }
}
