namespace Selbera.Comm.Devices.ScannerLibraries
{
    /// <summary>
    /// Per-channel slope and offset are held together under one channel number.
    /// </summary>
    public class CalCoefficient
    {
        /// <summary>
        /// 通道编号
        /// </summary>
        public int ChannelNumber { get; set; }
        /// <summary>
        /// 斜率
        /// </summary>
        public double Slope { get; set; }
        /// <summary>
        /// 偏移量
        /// </summary>
        public double Offset { get; set; }
    }
}
