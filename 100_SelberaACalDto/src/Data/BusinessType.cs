namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 业务类型
  /// </summary>
  public enum BusinessType : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None,
    /// <summary>
    /// 检定
    /// </summary>
    Verification,
    /// <summary>
    /// 校准
    /// </summary>
    Calibration,
    /// <summary>
    /// 测试
    /// </summary>
    Test,
    /// <summary>
    /// 其他
    /// </summary>
    Other
  }
}
