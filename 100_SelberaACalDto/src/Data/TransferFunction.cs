namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 流量积算方式
  /// </summary>
  public enum TransferFunction : byte
  {
    /// <summary>
    /// 无
    /// </summary>
    None,
    /// <summary>
    /// 线性
    /// </summary>
    Linear,
    /// <summary>
    /// 开方
    /// </summary>
    SquareRoot,
    /// <summary>
    /// 平方
    /// </summary>
    Square
  }
}
