namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 探头数据块类型
    /// </summary>
    /// <remarks>与perfCalDataHeader.h的perfCalLayout类型同步</remarks>
    public enum DataBlockType
    {
        /// <summary>
        /// These values must stay identical to the firmware's layout codes, because they are
        /// written into block headers. Blocks with the same base are grouped: the plain block comes
        /// first, then its addition block, then its raw-data block. For example, 0x06, 0x07 and
        /// 0x08 are the factory sensor blocks.
        /// </summary>
        None = 0,
        /// <summary>
        /// 基本信息数据块
        /// </summary>
        BasicInfo = 0x01,

        /// <summary>
        /// 温度探头信息数据块
        /// </summary>
        TemperatureSensorParameter = 0x02,

        /// <summary>
        /// 数字探头信息数据块
        /// </summary>
        DigitalSensorParameter = 0x03,

        /// <summary>
        /// 模拟探头信息数据块
        /// </summary>
        AnalogSensorParameter = 0x04,

        /// <summary>
        /// 探头参数附加信息数据块
        /// </summary>
        SensorParameterAddition = 0x05,

        /// <summary>
        /// 探头出厂标定数据块
        /// </summary>
        FactorySensorCalibration = 0x06,

        /// <summary>
        /// 探头出厂标定附加信息数据块
        /// </summary>
        FactorySensorCalibrationAddition = 0x07,

        /// <summary>
        /// 探头出厂标定原始数据数据块
        /// </summary>
        FactorySensorCalibrationRawData = 0x08,

        /// <summary>
        /// 参考节点出厂校准数据块
        /// </summary>
        FactoryReferenceJointCalibration = 0x09,

        /// <summary>
        /// 参考节点出厂校准附加信息数据块
        /// </summary>
        FactoryReferenceJointCalibrationAddition = 0x0A,

        /// <summary>
        /// 全套出厂校准数据块
        /// </summary>
        FactoryCalibration = 0x0B,

        /// <summary>
        /// 全套出厂校准附加信息数据块
        /// </summary>
        FactoryCalibrationAddition = 0x0C,

        /// <summary>
        /// 全套出厂校准原始数据数据块
        /// </summary>
        FactoryCalibrationRawData = 0x0D,

        /// <summary>
        /// 用户探头校准数据
        /// </summary>
        UserSensorCalibration = 0x0E,

        /// <summary>
        /// 用户探头校准附加信息数据块
        /// </summary>
        UserSensorCalibrationAddition = 0x0F,

        /// <summary>
        /// 用户探头校准原始数据数据块
        /// </summary>
        UserSensorCalibrationRawData = 0x10,

        /// <summary>
        /// 参考节点用户校准数据块
        /// </summary>
        UserReferenceJointCalibration = 0x11,

        /// <summary>
        /// 参考节点用户校准附加信息数据块
        /// </summary>
        UserReferenceJointCalibrationAddition = 0x12,

        /// <summary>
        /// 全套用户校准数据块
        /// </summary>
        UserCalibration = 0x13,

        /// <summary>
        /// 全套用户校准附加信息数据块
        /// </summary>
        UserCalibrationAddition = 0x14,

        /// <summary>
        /// 全套用户校准原始数据数据块
        /// </summary>
        UserCalibrationRawData = 0x15,

        /// <summary>
        /// 参考节点阈值修正校准数据块
        /// </summary>
        /// <remarks>用户在应用中进行使用的阈值修正校准</remarks>
        ValueCorrectionCalibration = 0x16,

        /// <summary>
        /// 参考节点阈值修正校准附加信息数据块
        /// </summary>
        ValueCorrectionCalibrationAddition = 0x17,

        /// <summary>
        /// 出厂电压参数标定数据块
        /// </summary>
        FactoryVolCalibration = 0x18,

        /// <summary>
        /// 出厂电压参数标定附加信息数据块
        /// </summary>
        FactoryVolCalibrationAddition = 0x19,

        /// <summary>
        /// 出厂电流参数标定数据块
        /// </summary>
        FactoryCurrentCalibration = 0x1A,

        /// <summary>
        /// 出厂电流参数标定附加信息数据块
        /// </summary>
        FactoryCurrentCalibrationAddition = 0x1B,

        /// <summary>
        /// 用户电压参数标定数据块
        /// </summary>
        UserVolCalibration = 0x1C,

        /// <summary>
        /// 用户电压参数标定附加信息数据块
        /// </summary>
        UserVolCalibrationAddition = 0x1D,

        /// <summary>
        /// 用户电流参数标定数据块
        /// </summary>
        UserCurrentCalibration = 0x1E,

        /// <summary>
        /// 用户电流参数标定附加信息数据块
        /// </summary>
        UserCurrentCalibrationAddition = 0x1F,
    }
}
