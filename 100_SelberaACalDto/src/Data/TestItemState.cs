namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 试验点状态
  /// </summary>
  public enum TestItemState : byte
  {
    /// <summary>
    /// 未知
    /// </summary>
    None,
    /// <summary>
    /// 待测试
    /// </summary>
    NotTesting,
    /// <summary>
    /// 正在测试
    /// </summary>
    Testing,
    /// <summary>
    /// 检测通过
    /// </summary>
    Pass,
    /// <summary>
    /// 检测未通过
    /// </summary>
    NoPass
  }
}
