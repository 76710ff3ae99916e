namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 公式类型
  /// </summary>
  public enum ToleranceFormulaType : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None,
    /// <summary>
    /// 标准化公式计算（传感器精度）
    /// </summary>
    Standard,
    /// <summary>
    /// 高级公式计算（表达式引擎）
    /// </summary>
    Advanced
  }
}
