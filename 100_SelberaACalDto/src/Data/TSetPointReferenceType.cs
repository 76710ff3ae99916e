namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 温度参考信号类型
  /// </summary>
  public enum TSetPointReferenceType : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,
    /// <summary>
    /// 热电偶
    /// </summary>
    TC = 1,
    /// <summary>
    /// 其他温度传感器
    /// </summary>
    OtherTemperatureSensor = 2,
    /// <summary>
    /// 温度显示仪表
    /// </summary>
    TemperatureGauge = 3
  }
}
