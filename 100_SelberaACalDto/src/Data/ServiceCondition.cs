namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 送检业务类型
  /// </summary>
  public enum ServiceCondition : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None,
    /// <summary>
    /// 首次校准
    /// </summary>
    InitialVerfication,
    /// <summary>
    /// 后续连续校准
    /// </summary>
    SubsequentVerfication,
    /// <summary>
    /// 在用测试
    /// </summary>
    InServiceTest
  }
}
