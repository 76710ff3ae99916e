using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Thermohygrometers.Data
{
    /// <summary>
    /// 检定项目类型
    /// </summary>
    public enum ThermohygrometerCalibrationItemType : byte
    {
        None = 0,
        /// <summary>
        /// 示值误差
        /// </summary>
        Indicator = 1,
        /// <summary>
        /// 回差
        /// </summary>
        Hysterisis = 2,
        /// <summary>
        /// 重复性
        /// </summary>
        Repeatability = 3
    }

    /// <summary>
    /// 检定点类型
    /// </summary>
    public enum ThermohygrometerCalibrationPointType : byte
    {
        None = 0,
        /// <summary>
        /// 温度与湿度
        /// </summary>
        TemperatureAndHumidity = 1,
        /// <summary>
        /// 温度
        /// </summary>
        Temperature = 2,
        /// <summary>
        /// 湿度
        /// </summary>
        Humidity = 3,
        /// <summary>
        /// 露点温度
        /// </summary>
        Dewpoint = 4
    }
}
