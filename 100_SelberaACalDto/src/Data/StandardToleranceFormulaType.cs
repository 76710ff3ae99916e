namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 标准化公式类型类型
  /// </summary>
  public enum StandardToleranceFormulaType : byte
  {
    /// <summary>
    /// 无
    /// </summary>
    None,
    /// <summary>
    /// 传感器线性公式计算（传感器精度）
    /// </summary>
    SensorLinearFormula,
    /// <summary>
    /// 传感器线性公式计算（传感器精度）
    /// </summary>
    SensorLinearFormula2
  }
}
