using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;


namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Reverses the excitation current through a resistance sensor so readings can be taken in both
    /// directions.
    /// </summary>
    public interface ICurrentCommutation
    {
        /// <summary>
        /// 是否硬件支持三线制电流反向
        /// </summary>
        bool HardwareCurrentCommutation { get; }

        /// <summary>
        /// 用多功能表测量热敏电阻或热电阻时采样延迟时间
        /// </summary>
        ushort DefaultDelayOfCurrentCommutation { get; }

        /// <summary>
        /// 硬件是否支持命令
        /// </summary>
        bool IsSupportCurrentCommutationCommand { get; }

        /// <summary>
        /// 当前电流方向
        /// </summary>
        DirectionOfCurrent CurrentDirection { get; }

        /// <summary>
        /// 改变电流方向
        /// </summary>
        bool CurrentCommunicate();

        /// <summary>
        /// Sets an explicit direction, unlike the overload above, which toggles.
        /// </summary>
        bool CurrentCommunicate(DirectionOfCurrent direction);

        /// <summary>
        /// 是否兼容多功能表
        /// </summary>
        bool IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter);
    }
}
