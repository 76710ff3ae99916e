namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 日期单位
  /// </summary>
  public enum DateUnit : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None,
    /// <summary>
    /// 日
    /// </summary>
    Days,
    /// <summary>
    /// 周
    /// </summary>
    Weeks,
    /// <summary>
    /// 月
    /// </summary>
    Months,
    /// <summary>
    /// 年
    /// </summary>
    Years
  }
}
