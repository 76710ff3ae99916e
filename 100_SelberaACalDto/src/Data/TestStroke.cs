namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 检定行程
  /// </summary>
  public enum TestStroke : byte
  {
    /// <summary>
    /// 未知
    /// </summary>
    None,
    /// <summary>
    /// 升序行程
    /// </summary>
    OneWay,
    /// <summary>
    /// 往返行程
    /// </summary>
    RoundTrip
  }
}
