namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 量程类型
  /// </summary>
  public enum RangeTye
  {
    /// <summary>
    /// 未定义
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// 正量程
    /// </summary>
    Positive = 2,
    /// <summary>
    /// 负量程
    /// </summary>
    Negative = 4,
    /// <summary>
    /// 复合量程
    /// </summary>
    Compound = 8
  }
}
