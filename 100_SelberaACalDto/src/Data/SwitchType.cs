namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 开关类型
  /// </summary>
  public enum SwitchType : byte
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,
    /// <summary>
    /// 常闭（低电平导通）
    /// </summary>
    NC = 1,
    /// <summary>
    /// 常开（高电平导通）
    /// </summary>
    NO = 2
  }
}
