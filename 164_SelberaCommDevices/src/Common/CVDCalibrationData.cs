using Selbera.Comm.Devices.CustomAttribute;


namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// CVD K3算法校准系数
    /// </summary>
    public class CVDCalibrationData : ACalibration
    {
        /// <summary>
        /// CVDCalibrationData uses AlgoType 3. It is four doubles at 8 bytes each, which makes 32
        /// bytes in index order R0, A, B, C.
        /// </summary>
        public CVDCalibrationData() : base()
        {
            this.AlgoType = 3;
        }

        /// <summary>
        /// 0 摄氏度下的阻值
        /// </summary>
        [SimpleBlock(1, 8)]
        public double R0 { get; set; }

        /// <summary>
        /// 系数A
        /// </summary>
        [SimpleBlock(2, 8)]
        public double A { get; set; }

        /// <summary>
        /// 系数B
        /// </summary>
        [SimpleBlock(3, 8)]
        public double B { get; set; }

        /// <summary>
        /// 系数C
        /// </summary>
        [SimpleBlock(4, 8)]
        public double C { get; set; }
    }
}
