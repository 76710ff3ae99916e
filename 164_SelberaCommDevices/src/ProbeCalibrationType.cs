namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 探头校准类型
    /// </summary>
    /// <remarks>与perfCalDataHeader.h的sensorCalibrationBlockType类型同步</remarks>
    public enum ProbeCalibrationType
    {
        /// <summary>
        /// Most values reuse the DataBlockType codes for the same block, such as 0x06 and 0x0B. The
        /// exceptions are FactoryCalibration2 and UserCalibration2, which take values outside the
        /// block range.
        /// </summary>
        None = 0,

        /// <summary>
        /// 探头出厂标定数据
        /// </summary>
        FactorySensorCalibration = 0x06,

        /// <summary>
        /// 参考节点出厂校准数据块
        /// </summary>
        FactoryReferenceJointCalibration = 0x09,

        /// <summary>
        /// 全套出厂校准数据块
        /// </summary>
        FactoryCalibration = 0x0B,

        FactoryCalibration2 = 112,

        /// <summary>
        /// 用户探头校准数据
        /// </summary>
        UserSensorCalibration = 0x0E,

        /// <summary>
        /// 参考节点用户校准数据块
        /// </summary>
        UserReferenceJointCalibration = 0x11,

        /// <summary>
        /// 全套用户校准数据块
        /// </summary>
        UserCalibration = 0x13,

        UserCalibration2 = 192,

        /// <summary>
        /// 参考节点阈值修正校准数据块
        /// </summary>
        ValueCorrcetion = 0x16,

        /// <summary>
        /// 出厂电压参数标定数据块
        /// </summary>
        FactoryVolCalibration = 0x18,

        /// <summary>
        /// 出厂电流参数标定数据块
        /// </summary>
        FactoryCurrentCalibration = 0x1A,

        /// <summary>
        /// 用户电压参数标定数据块
        /// </summary>
        UserVolCalibration = 0x1C,

        /// <summary>
        /// 用户电流参数标定数据块
        /// </summary>
        UserCurrentCalibration = 0x1E,
    }
}
