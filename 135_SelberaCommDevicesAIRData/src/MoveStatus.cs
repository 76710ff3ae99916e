using Selbera.Comm.Core;
namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 运动状态
    /// </summary>
    public class MoveStatus
    {
        /// <summary>
        /// 速度
        /// </summary>
        public double Speed = 0;
        /// <summary>
        /// 当前位置百分比
        /// </summary>
        public double Position = 0;


        /// <summary>
        /// 状态
        /// </summary>
        public int State = 0;
    }
}
