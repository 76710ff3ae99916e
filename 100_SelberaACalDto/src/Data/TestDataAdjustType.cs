namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 测试数据调整类型
  /// </summary>
  public enum TestDataAdjustType : byte
  {
    /// <summary>
    /// 未调整
    /// </summary>
    None,
    /// <summary>
    /// 调前
    /// </summary>
    AsFoundData,
    /// <summary>
    /// 调后
    /// </summary>
    AsLeftData
  }
}
