namespace Cal2.Device.Interfaces.Others
{
    /// <summary>
    /// 集成式拍打装置
    /// </summary>
    public interface IIntegratedTapper
    {
        /// <summary>
        /// 执行拍打操作
        /// </summary>
        /// <param name="tapCount">击打次数:1-99</param>
        /// <param name="tapIntervals">击打间隔：1-99（单位：0.5秒）</param>
        /// <param name="tapStrength">击打强度：0-99</param>
        bool Tap(int tapCount, int tapIntervals, int tapStrength);
    }
}
