using Cal2.Device.Base.Multimeters;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    ///  电流挡带电源的万用表
    /// </summary>
    public interface IMultimeterWithLoopPower : IMultimeter
    {
        /// <summary>
        /// 设置测量挡位及回路电源
        /// </summary>
        /// <param name="gear">测量挡位</param>
        /// <param name="openLoop">回路电源</param>
        /// <returns></returns>
        bool SetMeasureGear(MeasuringGearBase gear, bool openLoop);

        /// <summary>
        /// 回路电源
        /// </summary>
        bool GetLoopPowerState();
    }
}
