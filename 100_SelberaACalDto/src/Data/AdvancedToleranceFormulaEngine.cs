namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 高级公式系统引擎
  /// </summary>
  public enum AdvancedToleranceFormulaEngine : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None,
    /// <summary>
    /// Selbera.ExpressionCal计算
    /// </summary>
    Xmas11ExpressionCal
  }
}
