namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 冷端补偿模式
  /// </summary>
  public enum CJCMode
  {
    /// <summary>
    /// 自动
    /// </summary>
    Auto = 0,
    /// <summary>
    /// 固定
    /// </summary>
    Fixed = 1,
    /// <summary>
    /// 外部温度
    /// </summary>
    External = 2
  }
}
