namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// Delta压力变送器冷端补偿模式
  /// </summary>
  public enum DPCCJCMode
  {
    /// <summary>
    /// 内参比
    /// </summary>
    Int_Ref = 0,
    /// <summary>
    /// 外参比
    /// </summary>
    Ext_Ref = 1
  }
}
