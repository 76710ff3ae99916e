/*
 * Enumerates the valve positions of a pressure scanner's calibration valve; None aliases Unknow
 * and CLOSE aliases Closed.
 */
namespace Cal2.Device.Base
{
    #region 压力切换模块类

    /// <summary>
    /// 压力扫描仪阀门开关
    /// </summary>
    public enum PressureScannerCalibrationValveState
    {
        /// <summary>
        /// 无状态
        /// </summary>
        Unknow = 0x00,
        /// <summary>
        /// 开启计量系统通道(气路流向计量系统)
        /// </summary>
        Run = 0x01,
        /// <summary>
        /// 切换到校零通道,即进行检定的状态(气路从此穿过计量系统) 
        /// </summary>
        Cal = 0x02,
        /// <summary>
        /// Continues after the hexadecimal codes 0 to 2 with distinct values.
        /// </summary>
        Closed = 3,
        Open = 4,
        /// <summary>Same as <see cref="Unknow"/>.</summary>
        None = Unknow,
        /// <summary>Same as <see cref="Closed"/>.</summary>
        CLOSE = Closed,
    }

    #endregion
}
