namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 信号类型（总枚举）
  /// </summary>
  public enum SignalType
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,
    /// <summary>
    /// 压力
    /// </summary>
    Pressure = 1,
    /// <summary>
    /// 温度
    /// </summary>
    Temperature = 2,
    /// <summary>
    /// 电量
    /// </summary>
    Electricity = 3,
    /// <summary>
    /// 流量
    /// </summary>
    Flow = 4,
    /// <summary>
    /// Thermocouple
    /// </summary>
    TC = 5,
    /// <summary>
    /// Resistance TemperatureDetector
    /// </summary>
    RTD = 6
  }
}
