namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 修正类型
  /// </summary>
  public enum CorrectionType
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,
    /// <summary>
    /// 温度修正
    /// </summary>
    Temperature = 1,
    /// <summary>
    /// 电压修正
    /// </summary>
    Voltage = 2,
    /// <summary>
    /// 电流修正
    /// </summary>
    Current = 3,
    /// <summary>
    /// 电阻修正
    /// </summary>
    Resistance = 4
  }
}
