namespace Selbera.Comm.Devices.SHIMADEN.Data
{
    /// <summary>
    /// Frame checksum styles; Initialize tries them in declaration order, Defect first.
    /// </summary>
    public enum BccCheckMode
    {
        Defect = 0,
        /// <summary>
        /// 异或模式
        /// </summary>
        XOR = 1,
        /// <summary>
        /// 加法模式
        /// </summary>
        ADD = 2,
        /// <summary>
        /// 加法模式反向。
        /// </summary>
        ADD_Reverse=3
    }
}
