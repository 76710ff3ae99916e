namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 温度传感器精度处理类型
  /// </summary>
  public enum TemperatureToleranceType : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    Unkown,
    /// <summary>
    /// 温度
    /// </summary>
    Temperature = 10,
    /// <summary>
    /// 电压
    /// </summary>
    Voltage = 20,
    /// <summary>
    /// 电流
    /// </summary>
    Current = 30,
    /// <summary>
    /// 电阻
    /// </summary>
    Resistance = 40
  }
}
